/*
 * Holds the main screen's audio and its popup about missing gold. Awake sets the single Instance
 * and builds the clips, so other components can use it from their own Start onward. Start then
 * plays the music only when the saved setting allows it.
 */
using UnityEngine;

// The main screen's events: its background music, the slot machine sounds of the draws and the
// sell page.
public class GUIMainEventHandler : MonoBehaviour
{
    public AudioClip _audioStartSlotMachine;

    public AudioClip _audioStopSlotMachine;

    private AudioSource _music;

    public static GUIMainEventHandler Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
        // Each clip is a silent one-sample, one-channel clip, so only its name tells which sound
        // it is.
        _audioStartSlotMachine = AudioClip.Create("startSlotMachine", 1, 1, 44100, false);
        _audioStopSlotMachine = AudioClip.Create("stopSlotMachine", 1, 1, 44100, false);
        _music = gameObject.AddComponent<AudioSource>();
        _music.clip = AudioClip.Create("mainMusic", 1, 1, 44100, false);
    }

    private void Start()
    {
        if (GameConfig.EnableBackgroundMusic)
            playMusic(true);
    }

    public void playMusic(bool play)
    {
        if (play)
            _music.Play();
        else
            _music.Stop();
    }

    // Tells how many gold coins are missing.
    public void ShowPopUpSellPage(string popupId, int amount)
    {
        // Popup text 200 is a format string whose {0} takes the amount; the popup has an OK button
        // and no second one.
        GUIPopupStateHandler.Instance.addPopup(PopupInfo.Create(null, popupId,
            string.Format(TextResLang.get(GameConfig.TextResGroupEnum.Popup, 200), amount),
            PopupType.MANUAL_CANCEL,
            PopupButtonType.OK,
            PopupButtonType.NONE));
    }
}
