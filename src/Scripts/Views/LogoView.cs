/*
 * Shows the logo for LogoTime seconds after StartView, counting down in UpdateView, and then moves
 * to the view named NextViewName.
 */
using UnityEngine;

public class LogoView : ViewBase
{
    [SerializeField]
    private float LogoTime;

    [SerializeField]
    private string NextViewName;

    private float timer;
    private bool isFinished;
    

    public override void Initialize()
    {
        base.Initialize();        
    }

    public override void GrabObjects() { base.GrabObjects(); }

    public override void StartView()
    {
        base.StartView();

        timer = LogoTime;
        isFinished = false;        
    }

    public override void UpdateView()
    {
        base.UpdateView();

        // isFinished stops the countdown after the first Goto, so the switch is requested only
        // once; with LogoTime 2 it fires on the first frame where the timer has dropped to 0 or
        // below.
        if (!isFinished)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                ViewManager.Instance.Goto(NextViewName);
                isFinished = true;
            }            
        }
    }
}
