/*
 * Shows a cost as a number in its label; PanelUIManager places it and sets the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelCost : MonoBehaviour 
{
    public Text price;

    public void SetCostPrice(int price)
    {
        this.price.text = price.ToString();
    }
}
