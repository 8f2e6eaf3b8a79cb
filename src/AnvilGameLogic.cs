/*
 * A timing-bar minigame: Start marks the game running, places the bar at a random point and
 * returns the Update coroutine, which the caller must drive. Update moves the bar forward each
 * frame and wraps it past 1. Each Action call records the bar's current value, grades it against
 * bounds, and updates the tallies and net score. After the last repetition the game ends and
 * nudges the crafted item's quality by net, clamped to -1..1.
 */
using UnityEngine;
using System.Collections;

public class AnvilGameLogic: MinigameBase, IMinigame
{
  public float value; //the current state of the bar
  public float speed = 1.0f; // how fast does the bar move
  public int repetitions;

  public int currentRep;

  public enum Result { Poor, Good, Perfect};
  
  public Vector2 bounds; //the bounds for poor, good and perfect outcomes

  public Item itemToCraft; //the item that this game is crafting

  public float hitValue;
  public Result hitResult;

  public float[] results;

  public int poor;
  public int good;
  public int perfect;

  public int net;
  
  public AnvilGameLogic(float speed, int repetitions, Vector2 bounds, Item itemToCraft = null)
  {
    this.speed = speed;
    this.repetitions = repetitions;
    this.currentRep = 0;
    this.bounds = bounds;
    this.itemToCraft = itemToCraft;

    // One slot per repetition, so Action may be called at most repetitions times before indexing
    // past the end.
    results = new float[repetitions];
  }
  
  public IEnumerator Start()
  {
      isRunning = true;
      state = State.Running;
      value = Random.Range(0f, 1f);
      return Update();
  }

  public IEnumerator Update()
  {
    while (isRunning)
    {
      while (isPaused)
        yield return null;
    
      // Wraps rather than clamps, e.g. speed 1, value 0.95 and a 0.1s frame give 1.05, then 0.05.
      value += speed * Time.deltaTime;

      if (value > 1f) 
      {
        value -= 1f;
      }

      yield return null;
    }
  }
  
  public void Action()
  {
    hitValue = value;
    results[currentRep] = hitValue;

    // Grading uses the value returned by ProjectUtility.MinusToOne, while results keeps the raw
    // bar value.
    float tranformedHitValue = ProjectUtility.MinusToOne(hitValue);

    if (tranformedHitValue < bounds.x)
    {
      poor++;
      net--;
      hitResult = Result.Poor;
    }
    else if (tranformedHitValue > bounds.x && tranformedHitValue < bounds.y)
    {
      good++;
      hitResult = Result.Good;
    }
    else if (tranformedHitValue > bounds.y)
    {
      perfect++;
      net++;
      hitResult = Result.Perfect;
    }

    currentRep++;

    if (currentRep == repetitions)
    {
      isRunning = false;
      state = MinigameBase.State.Done;

      if (itemToCraft != null)
      {
        // Example: two Perfect and one Poor give net 1, so quality rises by 1; three Poor give net
        // -3, clamped to -1.
        itemToCraft.quality += Mathf.Clamp(net, -1, 1);

        if (GameManager.shopIsValid)
        {
          GameManager.Shop.AddItem(itemToCraft);
        }

      }

    }
  }

}
