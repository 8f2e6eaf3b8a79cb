/*
 * Displays one objective row on the HUD: a translated label, child GUITask rows and a spacer.
 * Complete removes the row from ObjectivesHUD and sets Done on every task. Each task's done
 * callback calls TaskComplete, which fades the tasks out once all of their Done bools are set.
 * Each task's fade-out callback then triggers this row's FadeOut. CompleteFadeOutAnimation
 * destroys the row and its spacer and re-clips the HUD.
 */
using UnityEngine;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Linq;

public class GUIObjective : MonoBehaviour
{
    public string textID;
    public TMP_Text label;

    [Header("Tasks")]
    public GUITask taskPrefab;
    public Transform taskLocations;
    public List<GUITask> tasks;
    public Animator animator;
    public LayoutElement spacer;

    [HideInInspector]
    public int fadeInID = Animator.StringToHash("FadeIn");
    [HideInInspector]
    public int fadeOutID = Animator.StringToHash("FadeOut");

    void OnEnable()
    {
        // GUITask.FadeIn does nothing for tasks that are not active in the hierarchy.
        tasks.ForEach(task => { task.FadeIn(); });
    }

    public GUITask CreateTask()
    {
        var task = Instantiate(taskPrefab, taskLocations);
        tasks.Add(task);
        // The task's Margins coroutine drives this shared spacer's height.
        task.spacer = spacer;

        task.FadeIn();

        Translate();
        return task;
    }

    public void Complete()
    {
        GameManager.GameUI.objectivesHUD.RemoveObjective(textID);
        tasks.ForEach(task => { task.Done(true, () => TaskComplete()); });
    }
    
    public void TaskComplete()
    {
        // Reads each task's Done bool from its animator rather than counting callbacks.
        if (tasks.All(task => {
            return task.animator.GetBool(task.doneID);
        }))
        {
            Completed();
        }
    }
    void Completed()
    {
        tasks.ForEach(task => { task.FadeOut(() => { animator.SetTrigger(fadeOutID); }); });
    }
    public void CompleteFadeOutAnimation()
    {
        // The spacer was reparented to the HUD, so it is not destroyed with this object and needs
        // its own Destroy.
        Destroy(spacer.gameObject);
        Destroy(this.gameObject);
        GameManager.GameUI.objectivesHUD.Clip();
    }

    public void Translate()
    {
        label.text = Translator.Translate(textID);
        // Runs the objective's UpdateHUD once per task. The "- " prefix below is added to whatever
        // label text is present after these calls.
        tasks.ForEach(task => { GameManager.Game.objectives[textID].GetObjective().UpdateHUD(); });
        tasks.ForEach(task => { task.label.text = "- " + task.label.text; });
    }
}
