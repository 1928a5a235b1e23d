/*
 * Interactive coin bank whose balance is kept in save data. Each interaction charges the player 10
 * coins and adds them to the balance, up to 200. Highlighting shows the balance panel. Create, the
 * IEntityCreater method, empties the bank. It clears the save flag and the stored balance and
 * drops the held money as coins at the bank's position.
 */
using UnityEngine;
using DG.Tweening;
using I2.Loc;

public class PiggyBank : InteractiveObject, IEntityCreater {
    public int money;
    public RectTransform panel;
    [TermsPopup]
    public string maxTerm;
    public Localize depositText;
    public UnityEngine.UI.Text moneyValue;
    public SoundMod sfx;

    private int depositUnit = 10;
    private int maxDeposit = 200;

    public override void Start()
    {
        base.Start();
        // Without the save flag the bank is deactivated for this scene.
        if (!SCSaveData.SharedInstance.HasPiggyBank)
        {
            gameObject.SetActive(false);
            return;
        }
        money = SCSaveData.SharedInstance.GetInt(SCSaveData.DataKey.PiggyBank.ToString(),0);
        ShowMoney();
    }
    public override void Interaction(PlayerController target)
    {
        base.Interaction(target);
        // The cap is checked before charging, so at 200 the player keeps their coins and gets the
        // max message instead.
        if (money>=maxDeposit)
        {
            ShowMax();
        }
        else if (target.UseCoin(depositUnit))
        {
            Deposit(depositUnit);
        }
        else
        {
            SFXManager.SharedInstance.PlayGlobalSound("no_money");
        }
    }

    public override  void OnHighlighted(int playerIndex)
    {
        base.OnHighlighted(playerIndex);
        panel.gameObject.SetActive(true);
    }
	public override void OnCancelHighlight()
	{
        base.OnCancelHighlight();
        panel.gameObject.SetActive(false);
	}

	public void Create(int ownerID=0)
	{
        SCSaveData.SharedInstance.HasPiggyBank = false;
        SCSaveData.SharedInstance.SetInt(SCSaveData.DataKey.PiggyBank.ToString(),0);
        GameController.SharedInstance.DropCoin(money,transform.position);
    }

    private void Deposit(int value)
    {
        money+=value;
        // The balance is written to save data on every deposit.
        SCSaveData.SharedInstance.SetInt(SCSaveData.DataKey.PiggyBank.ToString(),money);
        transform.DOShakePosition(0.1f,0.2f,10,90,false,true).SetEase(Ease.OutElastic);
        ShowMoney();
        sfx.Play();
    }

    private void ShowMax()
    {
        depositText.Term = maxTerm;
        panel.DOShakeAnchorPos(0.15f,20,10,90,false,true);
        SFXManager.SharedInstance.PlayGlobalSound("no_money");
    }
    private void ShowMoney()
    {
        // Shown as balance over cap, for example 190/200.
        moneyValue.text = string.Format("{0}/{1}",money,maxDeposit);
    }

}
