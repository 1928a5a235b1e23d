public class Buff
{
    /// <summary>
    /// 是否为独占型buff
    /// </summary>
    public bool isUnique;

    /// <summary>
    /// buff来源
    /// </summary>
    public CreatureController source;

    /// <summary>
    /// buff目标
    /// </summary>
    public CreatureController target;

    /// <summary>
    /// buff持续时间:0表示buff永久存在
    /// </summary>
    public float duration;

    /// <summary>
    /// 间隔触发时间:大于0的值表示按时间间隔执行，小于等于0的值表示每帧执行
    /// </summary>
    public float tick;

    /// <summary>
    /// buff是否停止生效
    /// </summary>
    public bool isOver;

    //内部用实时状态

    /// <summary>
    /// 生效时间计时器
    /// </summary>
    protected float durationTimer;

    /// <summary>
    /// 间隔时间计时器
    /// </summary>
    protected float tickTimer;

    public Buff()
    {
        //默认buff为永久持续
        duration = 0f;
        // Below zero, tickTimer >= tick always holds, so OnTick runs on every Update.
        tick = -1f;

        durationTimer = 0f;
        tickTimer = 0f;
    }

    /// <summary>
    /// 独占型buff生效合并
    /// </summary>
    /// <param name="sameBuff"></param>
    public virtual void Merge(Buff sameBuff) { }

    /// <summary>
    /// 更新 逐帧执行
    /// </summary>
    /// <param name="time"></param>
    public virtual void Update(float time)
    {
        if (isOver)
            return;

        durationTimer += time;
        tickTimer += time;
        // The timer resets to zero rather than subtracting: with tick 0.5 and 0.2s frames, ticks
        // land at 0.6 and 1.2, and the overshoot is dropped.
        if (tickTimer >= tick)
        {
            OnTick();
            //重置tick计时器
            tickTimer = 0f;
        }

        //持续时间到期，移除buff
        if (duration > 0f && durationTimer >= duration)
            OnRemove();
    }

    /// <summary>
    /// 释放事件 buff生效
    /// </summary>
    public virtual bool OnCast(CreatureController target)
    {
        // Subclasses call this first and stop on false; it sets the target that OnTick and
        // OnRemove use.
        this.target = target;
        isOver = false;
        return true;
    }

    /// <summary>
    /// 结束事件 buff失效
    /// </summary>
    public virtual void OnRemove()
    {
        // isOver is set before RemoveBuff, so any later Update on this instance returns at once.
        isOver = true;
        target.RemoveBuff(this);
    }

    /// <summary>
    /// 间隔触发事件
    /// </summary>
    public virtual void OnTick()
    { }

    /// <summary>
    /// 攻击事件
    /// </summary>
    public virtual void OnAttack(Weapon weapon, DamageObject dmg)
    { }

    /// <summary>
    /// 受伤事件
    /// </summary>
    /// <param name="damageValue"></param>
    public virtual float OnDamage(float damageValue)
    {
        // The default passes damage through; overrides return the adjusted amount.
        return damageValue;
    }

    public virtual void BeforeKilled()
    {
        // By default every buff ends when its target is about to die.
        OnRemove();
    }

    public virtual void AfterKilled()
    {
        OnRemove();
    }
}
