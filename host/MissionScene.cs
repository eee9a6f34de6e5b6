// The match's pieces of the bomb mission, the flash grenade and the quick voice, added once the
// match is built (MatchScene): the bomb site (a trigger on layer 18 above team 1's spawn), the bomb
// the player plants (its trigger on layer 19 is where team 2 defuses), the plant and defuse
// progress bar, the round banner (child 1 shows the winner), the flash overlay that follows the
// camera, and the radio's two slots (slot 0 up, slot 1 toward the screen's middle) with their clips.
using UnityEngine;
using UnityEngine.UI;

public static class MissionScene
{
    const int BombSiteLayer = 18, BombLayer = 19;

    public static void Build(TorusGameManager tgm, DynamicUIManager ui, CameraManager cameras)
    {
        BoxCollider2D site = Scenes.Add<BoxCollider2D>(tgm.mRandomPos[0].transform.parent.gameObject, "BombSite");
        Trigger(site, BombSiteLayer, new Vector2(-4, 4));

        Bomb bomb = tgm.mPlayerPrefab.bomb = Scenes.Obj("Bomb", null, typeof(Bomb), typeof(AudioSource), typeof(BoxCollider2D), typeof(SpriteRenderer)).GetComponent<Bomb>();
        Trigger(bomb.GetComponent<BoxCollider2D>(), BombLayer, Vector2.zero);
        bomb.bee = new AudioClip { name = "bee" };
        bomb.boom = new AudioClip { name = "boom" };
        bomb.Particle = Scenes.Obj("Particle", bomb.gameObject);
        bomb.Particle.SetActive(false);
        Engine.MakeAsset(bomb.gameObject);
        tgm.Gauge.transform.SetParent(tgm.Progress.transform, false);

        GameObject banner = tgm.mGameRoundResult.gameObject;
        Scenes.Obj("mBack", banner);
        Scenes.Add<Image>(banner, "mWinner");

        CameraEffectManager effects = Scenes.Add<CameraEffectManager>(tgm.transform.parent.gameObject, "CameraEffectManager");
        effects.mFlashbang = Scenes.Add<FlashBang>(effects.gameObject, "mFlashbang");
        effects.mFlashbang.mFlashbang = effects.mFlashbang.gameObject.AddComponent<SpriteRenderer>();
        effects.mFlashbang.mCamera = cameras.mMainCamera = cameras.gameObject.AddComponent<Camera>();
        effects.mFlashbang.StartSpeed = 4f;
        effects.mFlashbang.Delay = 2f;
        effects.mFlashbang.EndSpeed = 1f;

        var radio = (VirtualJoystick_RadioBehaviour)ui.mBtn_Radio;
        radio.mClips = new[] { new AudioClip { name = "radio0" }, new AudioClip { name = "radio1" } };
        radio.mRadioSub = new[] { Slot(radio, "mRadioSub0", 0, 150), Slot(radio, "mRadioSub1", 150, 0) };
        radio.mRadioAngle = new[] { new Vector2(315, 45), new Vector2(45, 135) };
        radio.mRadioReverseAngle = new[] { new Vector2(315, 45), new Vector2(225, 315) };
    }

    static void Trigger(BoxCollider2D box, int layer, Vector2 at)
    {
        box.isTrigger = true;
        box.size = new Vector2(2, 2);
        box.gameObject.layer = layer;
        box.transform.position = at;
    }

    static GameObject Slot(VirtualJoystick_RadioBehaviour radio, string name, float x, float y)
    {
        GameObject slot = Scenes.Obj(name, radio.gameObject);
        ((RectTransform)slot.transform).anchoredPosition = new Vector2(x, y);
        slot.SetActive(false);
        return slot;
    }
}
