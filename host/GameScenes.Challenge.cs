using System;
using Fenlera;
using Syreza;
using Tacticsoft;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily challenge, campaign, Hint Millionaire and theme parts of "MainScene": the challenge
/// screen with its stamp card, the main menu's challenge, Hint Millionaire and cross-promo buttons,
/// the campaign's own alerts and the prefabs the game loads by path from Resources.
/// </summary>
public static partial class GameScenes
{
    static void BuildChallenge(WBViewController mainMenu)
    {
        // Prefabs that Unity keeps as files under Resources.
        s_templates = new GameObject("Prefabs").transform;
        s_templates.gameObject.SetActive(false);
        Resources.Put("Prefabs/DailyChallenge/SlotHints", SlotPrefab("SlotHints").gameObject);
        Resources.Put("Prefabs/ThemeParticles/SnowParticles", Template<ParticleSystem>("SnowParticles").gameObject);
        Resources.Put("Prefabs/Particles/Themes/HeartParticles", Template<ParticleSystem>("HeartParticles").gameObject);
        Resources.Put("Prefabs/Themes/easterEgg", Template<Image>("easterEgg").gameObject);
        new GameObject("ScreenSpaceViews");

        Screen("Challenge", WBViewController.ScreenName.LevelList, true, view =>
        {
            var controller = view.gameObject.AddComponent<ChallengeViewController>();
            var table = Build<TableView>("Levels", null, view.transform);
            controller.tableView = table;
            controller.scrollView = (RectTransform)table.transform;
            controller.scrollViewContent = (RectTransform)table.transform;
            controller.stampCard = Build<StampCard>("StampCard", card =>
            {
                card.slotPrefab = SlotPrefab("Slot").gameObject;
                card.stampCardBG = new GameObject("CardBackground");
                card.stampCardBG.transform.SetParent(card.transform, false);
            }, view.transform);
            ((RectTransform)controller.stampCard.transform).sizeDelta = new Vector2(600f, 300f);

            var tutorial = Build<AlertView>("TutorialAlert", null, view.transform);
            Build<DailyChallengeTutorialController>("TutorialText", null, tutorial.transform, typeof(Text));
            tutorial.gameObject.SetActive(false);
            Wire(controller, "tutorialAlert", tutorial);
            Wire(controller, "candyCane", Build<CandyCaneActivator>("CandyCane", null, view.transform).gameObject);

            // The xmas look of the screen: a tinted title, a swapped banner and a decoration.
            Build<ChallengeCampaignImageColor>("Title", title => title.color = Color.red, view.transform);
            Build<ChallengeCampaignImage>("Banner", banner =>
            {
                banner.GetComponent<Image>().sprite = BlankSprite("banner", 100, 50);
                banner.sprite = BlankSprite("xmas_banner", 100, 25);
            }, view.transform);
            Build<ChallengeCampaignActivator>("Decoration", activator =>
            {
                activator.target = new GameObject("Holly", typeof(Image));
                activator.target.transform.SetParent(activator.transform, false);
                activator.enabledForChallengeCampaign = true;
            }, view.transform);

            var data = view.gameObject.AddComponent<ChallengeDataSource>();
            Wire(data, "tableView", table);
            Wire(data, "challengengeViewController", controller);
            Wire(data, "footerCellPrefab", Template<Tacticsoft.TableViewCell>("Footer").gameObject);
            var cell = Template<ChallengeLevelCell>("ChallengeCell", typeof(Button), typeof(CanvasGroup));
            cell.preview = Build<LevelPreview>("Preview", null, cell.transform);
            cell.stampPrefab = Prefab<Image>("Stamp").gameObject;
            ((RectTransform)cell.transform).sizeDelta = new Vector2(600f, 120f);
            Wire(data, "challengeCellPrefab", cell);
        });

        // The main menu's buttons: today's challenge with its badge, Play, Hint Millionaire and the
        // cross-promo.
        var challengeButton = Build<Button>("ChallengeButton", null, mainMenu.transform);
        challengeButton.onClick.AddListener(ChallengeViewController.Open);
        Build<ChallengeBadge>("Badge", null, challengeButton.transform, typeof(Text));
        var playButton = Build<Button>("PlayButton", null, mainMenu.transform);
        playButton.onClick.AddListener(mainMenu.GetComponent<MainController>().PlayGame);
        Build<WordBrainThemesCrossPromoController>("CrossPromo", promo =>
            promo.crossPromoButton = Build<Button>("CrossPromoButton", null, promo.transform).gameObject, mainMenu.transform);

        var millionaireButton = Build<HintMillionaireButton>("HintMillionaireButton", null, mainMenu.transform);
        Build<HintMillionaireManager>("HintMillionaire", manager =>
        {
            Wire(manager, "m_hintMillionaireButton", millionaireButton);
            Wire(manager, "m_hintMillionairePlayAlertPrefab", Prefab<MessageChoiceAlertView>("MillionairePlayAlert"));
            Wire(manager, "m_hintMillionaireComeTomorrowAlertPrefab", Prefab<MessageChoiceAlertView>("MillionaireComeTomorrowAlert"));
            Wire(manager, "m_hintMillionaireEndAlertPrefab", Prefab<HintMillionaireEndAlertView>("MillionaireEndAlert"));
            Wire(manager, "m_hintMillionaireCongratulationsAlertPrefab", FormPrefab<HintMillionaireCongratulationsAlertView>("MillionaireFormAlert"));
        });
        millionaireButton.GetComponentInChildren<Button>().onClick.AddListener(() => HintMillionaireManager.Instance.OnHintMillionaireButtonClick());

        // The campaign's intro shows the stamps so far; its come-back, form and countdown alerts
        // are their own views; this campaign asks for the player's contact before coming back.
        var campaign = UnityEngine.Object.FindObjectOfType<CampaignManager>();
        Wire(campaign, "m_showFormAlert", true);
        Wire(campaign, "m_campaignGenericAlertPrefab", Prefab<CampaignCollectableProgressAlertView>("CampaignIntroAlert"));
        Wire(campaign, "m_campaignCountdownAlertPrefab", Prefab<SummerCollectableProgress>("CampaignCountdownAlert"));
        var campaignButton = UnityEngine.Object.FindObjectOfType<CampaignMainButton>().transform;
        Build<CampaignImageUpdater>("Logo", logo => Wire(logo, "spriteIdentifier", "logo"), campaignButton, typeof(Image));
        Build<CampaignTextureUpdater>("Sparkles", null, campaignButton, typeof(ParticleSystem), typeof(ParticleSystemRenderer));
        var comeBack = Prefab<CampaignComeBackAlertView>("CampaignComeBackAlert");
        foreach (string field in new[] { "m_emailInput", "m_followText", "m_shareText" }) InRow<Component>(comeBack, field);
        Wire(campaign, "m_campaignComeBackAlertPrefab", comeBack);
        Wire(campaign, "m_campaignFormAlertPrefab", FormPrefab<CampaignFormAlertView>("CampaignFormAlert"));

        // The scene's snow stops while a board is played.
        var board = UnityEngine.Object.FindObjectOfType<WBGameController>();
        board.gameObject.AddComponent<SnowActivator>().target = new GameObject("Snow", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// A prefab that is copied and used at once: active itself, as Unity's prefab files are, and
    /// kept out of play under an inactive holder.
    /// </summary>
    private static T Template<T>(string name, params Type[] others) where T : Component
    {
        var template = new GameObject(name);
        template.transform.SetParent(s_templates, false);
        foreach (Type other in others) template.AddComponent(other);
        return template.AddComponent<T>();
    }

    private static Transform s_templates;

    private static StampCardSlot SlotPrefab(string name)
    {
        var slot = Prefab<StampCardSlot>(name, typeof(Image));
        slot.image = slot.GetComponent<Image>();
        slot.stampPrefab = Prefab<Image>("Stamp").gameObject;
        slot.particleSystem = Prefab<ParticleSystem>("StampParticles").gameObject;
        return slot;
    }

    /// <summary>
    /// A three-step form (name, e-mail, message): each field sits in its own row.
    /// </summary>
    private static T FormPrefab<T>(string name) where T : Component
    {
        var form = Prefab<T>(name);
        foreach (string field in new[] { "m_nameNativeInputField", "m_emailNativeInputField", "m_messageNativeInputField" })
        {
            var input = InRow<NativeInputField>(form, field);
            Wire(input, "m_inputField", input.gameObject.AddComponent<InputField>());
        }
        return form;
    }

    /// <summary>
    /// The object of a serialized field inside a row of its own, which the view shows and hides.
    /// </summary>
    private static T InRow<T>(Component owner, string field) where T : Component
    {
        var row = new GameObject(field + "Row");
        row.transform.SetParent(owner.transform, false);
        Transform placeholder = owner.transform.Find(field);
        var child = placeholder != null ? placeholder.gameObject : new GameObject(field, typeof(T));
        child.transform.SetParent(row.transform, false);
        if (placeholder == null) Wire(owner, field, child.GetComponent<T>());
        return child.GetComponent<T>();
    }

    private static Sprite BlankSprite(string name, int width, int height)
    {
        var sprite = Sprite.Create(new Texture2D(width, height), new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }
}
