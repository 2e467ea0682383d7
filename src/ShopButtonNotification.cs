/*
 * The garage's marker of what the coins can buy there, refreshed after each purchase by
 * OnRefreshExistingMarkersAct.
 */
using System;

public class ShopButtonNotification : ShopButton
{
    public static Action OnRefreshExistingMarkersAct = delegate { };

    protected override void OnEnable()
    {
        OnRefreshExistingMarkersAct += Refresh;
        Refresh();
    }

    protected override void OnDisable()
    {
        OnRefreshExistingMarkersAct -= Refresh;
    }
}
