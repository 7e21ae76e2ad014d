/*
 * Base for abilities that call Act repeatedly while active. One coroutine runs the loop, chosen by
 * type: every frame, every physics step, or every refreshTime seconds, while None starts no loop.
 * For the Update and FixedUpdate loops refreshTime is overwritten with the frame or step time
 * before each Act. For TimedDelay it is the interval itself. A nonzero delay is waited out before
 * the next Act.
 */
using UnityEngine;
using System.Collections;

public class PassiveAbility : Ability
{
    [Header("Passive")]
    public RefreshType type;
    public float refreshTime = 0;

    [ColorBackground(ColorBackground.ColorType.DebugOnly)]
    public float delay = 0;

    private Coroutine mainCoroutine;

    public enum RefreshType
    {
        Update, FixedUpdate, TimedDelay, None
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        // OnEnable can activate an ability that AbilityStart already started; one loop runs, not two.
        if (mainCoroutine != null)
            StopCoroutine(mainCoroutine);

        switch (type)
        {
            case RefreshType.Update:
                mainCoroutine = StartCoroutine(UpdateCoroutine());
                break;
            case RefreshType.FixedUpdate:
                mainCoroutine = StartCoroutine(FixedUpdateCoroutine());
                break;
            case RefreshType.TimedDelay:
                mainCoroutine = StartCoroutine(TimedCoroutine());
                break;
        }
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        if (mainCoroutine != null)
        {
            StopCoroutine(mainCoroutine);
            mainCoroutine = null;
        }
    }

    private IEnumerator UpdateCoroutine()
    {
        // active is checked only between waits, so an Act already started finishes even if
        // deactivation comes mid-wait.
        while (active)
        {
            yield return null;

            if(delay != 0)
                yield return Delay();

            refreshTime = Time.deltaTime;
            Act();
        }
    }

    private IEnumerator FixedUpdateCoroutine()
    {
        while (active)
        {
            yield return new WaitForFixedUpdate();

            if (delay != 0)
                yield return Delay();

            refreshTime = Time.fixedDeltaTime;
            Act();
        }
    }

    private IEnumerator TimedCoroutine()
    {
        while (active)
        {
            yield return new WaitForSeconds(refreshTime);
            if (delay != 0)
                yield return Delay();
            Act();
        }
    }

    private IEnumerator Delay()
    {        
        // The delay is copied before waiting and subtracted afterward, so a delay that was not
        // changed during the wait ends at 0. A negative delay is reset to 0 without waiting.
        if (delay > 0)
        {
            var tempDelay = delay;
            yield return new WaitForSeconds(tempDelay);
            delay -= tempDelay;
        }
        else if(delay < 0)
            delay = 0;
    }
}
