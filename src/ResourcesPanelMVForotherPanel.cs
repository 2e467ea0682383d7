/*
 * The coins and fuel panel of the other panels, refreshed by its own RubyAndFuelAct.
 */
using System;

public class ResourcesPanelMVForotherPanel : ResourcesPaneMV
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
