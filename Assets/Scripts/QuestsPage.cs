/*
 * Shows the daily quest page. As the page starts entering, it hides the reward and accept button,
 * shows a positive or negative reply for a finished quest, fades the quest picture in and starts a
 * once-per-second countdown to the next local midnight. Accept and success counters for the
 * current quest day are requested from QuestsClient.singleton and arrive through callbacks. The
 * success percentage divides by whatever accepted count has been stored by then. onWylot fades the
 * picture out and stops the countdown.
 */
using UnityEngine;
using System;

public class QuestsPage : MonoBehaviour
{
    public GameObject QuestPicture;
    public GameObject QuestPictureRamka;
    public GameObject ReplyRamka;
    public GameObject Gazeta;
    public GameObject RewardRoot;
    public TextMesh RewardValue;
    public GameObject AcceptButton;
    public TextMesh TimerText;

    public TextMesh AcceptedText;
    public TextMesh SuccessfulText;

    public string[] ReplyPositive;
    public string[] ReplyNegative;

    public TextSettings Reply;

    private float _picture_alpha;
    private DateTime dday;

    private int current_accepted_counter;
    private int current_successful_counter;

    

    /// <summary>
    /// GoTween drives this property by its name "picture_alpha" through floatProp, so renaming it
    /// breaks both fades; the setter pushes the alpha to the picture and its frame together.
    /// </summary>
    public float picture_alpha
    {
        get
        {
            return _picture_alpha;
        }
        set
        {
            _picture_alpha = value;

            Color col = Color.white;
            col.a = _picture_alpha;

            QuestPicture.GetComponent<Renderer>().material.color = col;
            QuestPictureRamka.GetComponent<Renderer>().material.color = col;
        }
    }

    void Start()
    {
        ReplyRamka.SetActive(false);
        RewardRoot.SetActive(false);
    }
    void OnEnable()
    {
        QuestsClient.OnQuestDataReady += OnQuestReadyData;
    }

    void OnDisable()
    {
        QuestsClient.OnQuestDataReady -= OnQuestReadyData;
    }

    void onWlotStart()
    {
        picture_alpha = 0.0f;
        RewardRoot.SetActive(false);
        AcceptButton.SetActive(false);

        ReplyRamka.SetActive(false);

        // QuestActiveCompleted 1 picks a negative reply and 2 a positive one. QuestReplyLos modulo
        // the array length selects the text, e.g. 7 with 3 replies gives index 1, and the reward
        // is formatted into it before the new-reply flag is cleared.
        if (SaveGame.QuestActiveCompleted == 1)
        {
            ReplyRamka.SetActive(true);
            string reply = ReplyNegative[SaveGame.QuestReplyLos % ReplyNegative.Length];
            Reply.textID = reply;

            Reply.UpdateLanguage();
            Reply.FormatText(SaveGame.QuestReward.ToString());

            SaveGame.QuestNewReply = 0;
        }

        if (SaveGame.QuestActiveCompleted == 2)
        {
            ReplyRamka.SetActive(true);
            string reply = ReplyPositive[SaveGame.QuestReplyLos % ReplyPositive.Length];
            Reply.textID = reply;

            Reply.UpdateLanguage();
            Reply.FormatText(SaveGame.QuestReward.ToString());

            SaveGame.QuestNewReply = 0;
        }


        // The picture fades in 0.1 s later, and InitPaper enables the accept button a further 0.1
        // s after that.
        Invoke("InitPaper", 0.1f);

        SaveGame.QuestNewLoaded = 0;
        DateTime today = DateTime.Now;
        // dday is midnight at the start of tomorrow; e.g. at 22:15:30 the timer shows 01:44:30.
        dday = new DateTime(today.Year, today.Month, today.Day);
        dday = dday.AddDays(1);

        InvokeRepeating("UpdateTimer", 0.0f, 1.0f);

        RewardValue.text = SaveGame.QuestReward.ToString();

        // Placeholders stay until each counter callback replaces its own text.
        SetRankingTexts("---", "---");
        QuestsClient.singleton.GetCounter("quest:" + QuestsClient.singleton.getQuestDay().ToString() + ":accepted_counter", OnAcceptedCounter);
        QuestsClient.singleton.GetCounter("quest:" + QuestsClient.singleton.getQuestDay().ToString() + ":successful_counter", OnSuccessfulCounter);

    }

    void onWylot()
    {
        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0.0f, new GoTween(this, 0.7f, new GoTweenConfig().floatProp("picture_alpha", 0.0f).setEaseType(GoEaseType.CubicOut),null));

        flow.play();
        
        this.CancelInvoke("UpdateTimer");
    }

    void UpdateTimer()
    {
        DateTime today = DateTime.Now;
        TimeSpan t = dday.Subtract(today);
        // Past midnight the timer holds at zeros; Hours alone is enough because the gap never
        // exceeds one day.
        if (t.TotalSeconds > 0)
        {
            TimerText.text = "<color=#191919>" + t.Hours.ToString("00") + ":" + t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00") + "</color>";
        }
        else
        {
            TimerText.text = "<color=#191919>00:00:00</color>";
        }

    }

    void InitPaper()
    {
        GoTweenFlow flow = new GoTweenFlow();

        flow.insert(0.0f, new GoTween(this, 0.8f, new GoTweenConfig().floatProp("picture_alpha", 1.0f).setEaseType(GoEaseType.CubicOut),null));

        flow.play();

        if (QuestsClient.singleton.isQuestCached())
        {
            // The texture is set on sharedMaterial, so every renderer sharing that material shows
            // the quest image.
            QuestPicture.GetComponent<Renderer>().sharedMaterial.SetTexture("_MainTex", QuestsClient.singleton.getQuestImage(true));
        }

        Invoke("_EnableAcceptButton", 0.1f);
    }

    void _EnableAcceptButton()
    {
        if (QuestsClient.singleton.isQuestAccepted())
        {
            AcceptButton.SetActive(false);
        }
        else
        {
            AcceptButton.SetActive(true);
        }
        RewardRoot.SetActive(true);
    }

    void OnQuestReadyData()
    {
    }

    void SetRankingTexts(string accepted, string completed)
    {
        AcceptedText.text = "<color=#191919>" + accepted + "</color>";
        SuccessfulText.text = "<color=#191919>" + completed + "</color>";
    }

    void OnAcceptedCounter(int value1)
    {
        current_accepted_counter = value1;
        AcceptedText.text = "<color=#191919>" + value1 + "</color>";
    }

    void OnSuccessfulCounter(int value1)
    {
        current_successful_counter = value1;

        // E.g. 50 successful of 200 accepted gives 25. The clamp keeps the value within 1 to 100,
        // so anything under 0.5% shows as 1.
        int percentage = Mathf.RoundToInt(((float)(current_successful_counter) / (float)(current_accepted_counter)) * 100.0f);
        percentage = Mathf.Clamp(percentage, 1, 100);
        SuccessfulText.text = "<color=#191919>" + percentage.ToString() + "</color>";
    }
}
