using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// Window of the anvil timing minigame: a bar runs, each Interact is a hit; after the last hit the crafted item's quality is applied and the window closes
public class AnvilGame : GUIBase
{
    public Image bar;
    public TMP_Text label;

    [Header("Game")]
    public float speed = 1f;
    public int repetitions = 3;
    public Vector2 bounds = new Vector2(-0.5f, 0.5f);
    [System.NonSerialized] public Item itemToCraft;

    AnvilGameLogic logic;

    void Start()
    {
        logic = new AnvilGameLogic(speed, repetitions, bounds, itemToCraft);
        StartCoroutine(logic.Start());
        label.text = "0/" + repetitions;
        // closed before the last hit: the item is stocked as it is
        onClose += () => { if (logic.state != MinigameBase.State.Done && itemToCraft != null && GameManager.shopIsValid) GameManager.Shop.AddItem(itemToCraft); };
    }

    // the crafting radial's button stays selected below; it must not take the hits
    public override void FocusUI()
    {
        base.FocusUI();
        EventSystem.current.SetSelectedGameObject(null);
    }

    void Update()
    {
        if (logic == null || logic.state == MinigameBase.State.Done) return;

        bar.fillAmount = logic.value;
        if (GameManager.GameUI.IsActiveUI(this) && App.Input.Interact_Up())
        {
            logic.Action();
            label.text = Translator.Translate(logic.hitResult.ToString().ToLower()) + "  " + logic.currentRep + "/" + repetitions;
            if (logic.state == MinigameBase.State.Done) Close();
        }
    }
}
