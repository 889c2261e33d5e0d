/*
 * Checks the panel stack of the UIManager loaded from the UIRoot resource. Panels created after it
 * stack in creation order, the first becomes the base, later ones get higher depths and a mask
 * panel, and closing the top resumes the one below.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Engine")]
public class InfraUITests
{
    [Fact]
    public void PanelsStackOnUIManagerAndTheOneBelowResumesWhenTheTopCloses()
    {
        Engine.Reset();
        UIManager ui = ((GameObject)Object.Instantiate(Resources.Load("UIRoot"))).GetComponent<UIManager>();
        UIComponent basePanel = new GameObject("Base").AddComponent<UIComponent>();
        UIComponent dialog = new GameObject("Dialog").AddComponent<UIComponent>();
        UIComponent top = new GameObject("Top").AddComponent<UIComponent>();
        int resumed = 0;
        dialog.AddEventListener(GUIEvent.ON_RESUME, go => resumed++, "test");

        Assert.Same(basePanel, ui.GetBasePanel());
        Assert.Same(top, ui.PeakUIComponent());
        Assert.Equal(3, ui.GetUICount());
        Assert.True(top.GetPanel().depth > dialog.GetPanel().depth);
        Assert.Null(basePanel.GetMaskPanel());
        Assert.NotNull(dialog.GetMaskPanel());

        // The close animation is turned off, then End is called, then a frame is stepped for the
        // destroy to take effect; after that the test expects top to compare equal to null.
        top.CloseCloseAnim();
        top.End();
        Engine.Step();

        Assert.Same(dialog, ui.PeakUIComponent());
        Assert.Equal(2, ui.GetUICount());
        Assert.Equal(1, resumed);
        Assert.Single(ui.maskSortMap_);
        Assert.True(top == null);
    }
}
