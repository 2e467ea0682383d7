using System;

/// <summary>A button of the ModalWindow: its caption, what a press does, and the caller's id for it.</summary>
public class ButtonInfo
{
    public string text;
    public Action action;
    public int id;

    public ButtonInfo(string text, Action action, int id = 0)
    {
        this.text = text;
        this.action = action;
        this.id = id;
    }
}
