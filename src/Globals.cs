/*
 * Static state shared by all scripts and kept across scene loads: run counters, pause and fail
 * flags, the last failure reason and references to components that register themselves. Loading a
 * scene does not reset statics, so Menu.Start resets the flags itself.
 */
using UnityEngine;
using GameAnalyticsSDK;


public class Globals
{
    public static int score;
    public static int combo;
    public static int starScore;
    public static int ringNum;
    public static bool isPause;
    public static bool forcePause;
    public static bool fail;
    public static bool failSlow;
    public enum FailCode
    {
        TimeIsUp,
        RingHit,
        RampHit,
        CutOutHit,
        StopHit,
        DragonMiss
    }
    public static FailCode failCode;

    public static Menu menu;
    public static BallScr ball;
    public static BestScore bestScScr;

    public static bool debug;

    public static RingController ringCtrl;
    public static ParticleControll effect;
    public static AudioEffects Sound;

    public static Transform candyUIPos;
    public static int music;
    public static int candyChild;

    /// <summary>
    /// True until Menu.Start reads the saved "tutorial" preference.
    /// </summary>
    public static bool tutorial = true;
    public static TutorialCTRL tutCTRL;
    public static TutorialCTRL.TutorialState tutState;


    public static float timePlayed;
}
