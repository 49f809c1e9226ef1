using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The effects demo scene, driven as a user would: keys, mouse and frames.</summary>
public class EffectsTests : SceneTest
{
    readonly DemoScene m_Scene;

    public EffectsTests()
    {
        m_Scene = DemoScene.Build();
        Host.Frame();
    }

    [Fact]
    public void TesterShowsHintsAndSwitchesEffectsAndLOD()
    {
        Assert.Contains("[Keys 1, 2, 3 and 4 change the demonstration effect.]", Host.GuiLines);
        Assert.Contains("[Current LOD = High]", Host.GuiLines);
        Assert.Contains("[Current Effect = FireRain]", Host.GuiLines);
        Host.KeyDown(KeyCode.Alpha3);
        Host.KeyDown(KeyCode.M);
        Host.Frame();
        Assert.Contains("[Current Effect = Fireball]", Host.GuiLines);
        Assert.Contains("[Current LOD = Medium]", Host.GuiLines);
        Assert.Equal(Effect.EFFECT_LOD.MEDIUM, EffectManager.Instance._globalEffectLOD);
        Assert.Single(Object.FindObjectsOfType<FireballDemo>());
        Assert.Empty(Object.FindObjectsOfType<FireRainDemo>());
    }
}
