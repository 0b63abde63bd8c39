/*
 * StartScenes: the Launcher (kept across scenes: the client app, the shared sound, the hero
 * prefabs and the other services the later scenes read) and the start page that logs in.
 */
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

public static class StartScene
{
    /// <summary>
    /// Builds the start scene's two objects, the Launcher and the start canvas, through the helpers
    /// of Build under the alias Make.
    /// </summary>
    public static void Build()
    {
        GameObject launcher = Make.Go("Launcher");
        launcher.AddComponent<ClientApp>();
        launcher.AddComponent<AudioSource>();
        AudioClipManager audio = launcher.AddComponent<AudioClipManager>();
        audio.attackClips = new[] { Make.Clip("attack_0"), Make.Clip("attack_1") };
        audio.goClip = Make.Clip("go");
        audio.downClip = Make.Clip("down");
        audio.hallBackGroundClip = Make.Clip("hallBackGround");
        audio.gameBackGroundClip = Make.Clip("gameBackGround");
        audio.clickClip = Make.Clip("click");
        audio.startPageClip = Make.Clip("startPage");
        audio.battleBeginClip = Make.Clip("battleBegin");
        audio.segmentChange = Make.Clip("segmentChange");
        audio.battleEnd = Make.Clip("battleEnd");
        // Controller looks up HeroTotal.instance.heros by the hero id in each legion slot, so the
        // order of Prefabs.heroes decides which prefab each id spawns.
        launcher.AddComponent<HeroTotal>().heros = Prefabs.heroes;
        launcher.AddComponent<ConnectionState>();
        launcher.AddComponent<Initialization>();
        launcher.AddComponent<CombatData>();
        MappingTable mapping = launcher.AddComponent<MappingTable>();
        mapping.skinMappings = new SkinMapping[4];
        // There are four mappings, each named after its index: mapping 2, for example, gets
        // "skin_2" as its ItemId, its sprite name and its texture name.
        for (int i = 0; i < mapping.skinMappings.Length; i++)
            mapping.skinMappings[i] = new SkinMapping { ItemId = "skin_" + i, sprite = Make.Sprite("skin_" + i), texture = new Texture { name = "skin_" + i } };

        GameObject canvas = Make.Go("StartCanvas");
        canvas.AddComponent<AudioSource>();
        StartPageManager page = canvas.AddComponent<StartPageManager>();
        page.progressBar = Make.Add<Slider>("ProgressBar", canvas.transform);
        // The slider keeps its default minimum of 0, so its range becomes 0 to 100.
        page.progressBar.maxValue = 100;
        page.warn = Make.Go("Warn", canvas.transform, false);
        Make.Text("WarnText", page.warn.transform);
        canvas.AddComponent<StartCanvasController>();
    }
}
