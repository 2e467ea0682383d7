/*
 * The coins and fuel panel of the shop window, refreshed by its own RubyAndFuelAct.
 */
using System;

public class ResourcesPanelMVForShop : ResourcesPaneMV
{
    public static new Action RubyAndFuelAct = delegate { };

    protected override void OnEnable()
    {
        RubyAndFuelAct += Refresh;
        Refresh();
    }

    protected override void OnDisable()
    {
        RubyAndFuelAct -= Refresh;
    }
}
