/*
 * Animates a money counter and a stack of queued change entries shown under it. Each Set call
 * queues an entry once no slide is running, and the first entry starts one processing coroutine.
 * That coroutine counts the label up or down for the front entry, then slides every entry down a
 * slot while the front one fades out and is destroyed. The safeToAddNew flag and the
 * lastTransaction handle are what keep additions and removals from overlapping.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UniRx;
using System.Linq;

public class GUIMoney : MonoBehaviour
{
    [Header("References")]
    public TMP_Text label;
    public GUIMoneyTransaction entryPrefab;
    public Transform prefabLocation;
    public AnimationCurve shiftCurve;
    public Coroutine processTransactions;
    public Coroutine lastTransaction;
    int count = 0,transactionID = 0;

    [Header("Subtotal")]
    public GUIMoneySubtotal subtotal;

    [Header("Variables")]
    public float elementHeight = 32;
    public float transferSpeed = 100;
    public float shiftDelay = 0.1f;
    public float shiftDuration = 0.3f;

    [Header("Transaction List")]
    public List<GUIMoneyTransaction> transactions = new List<GUIMoneyTransaction>();
    public bool safeToAddNew = true;

    /// <summary>
    /// current is only read by the call that starts processing; while processing runs, later totals
    /// are ignored and each mod is added to the running value instead.
    /// </summary>
    public void Set(int current, int mod, string reason = "") {

        StartCoroutine(QueueTransaction(current, mod, reason));

    }

    IEnumerator QueueTransaction(int current, int mod, string reason) {

        // wait until safeToAddNew before even creating the transaction
        yield return new WaitUntil(() => { return safeToAddNew; });

        // The entry is built before it is added, so its slot height comes from the count of
        // entries ahead of it.
        transactions.Add(NewTransaction(mod, reason));

        if (processTransactions == null) {
            processTransactions = StartCoroutine(ProcessTransactions(current));
        }

    }

    IEnumerator ProcessTransactions(int current) {
        
        int start = current;
        while (transactions.Count > 0) {

            // The (very slow) iterative steps of the main transaction
            count = transactions.Count;

            float transferTimer = 0;
            int from = current;
            int to = (current + transactions[0].mod);

            current += transactions[0].mod;
            // Bigger changes take longer and a longer queue goes faster: a mod of 400 with
            // transferSpeed 100 gives sqrt(4) = 2 seconds, halved to 1 with two entries queued,
            // and small changes get at least 1 second before that division.
            float duration = Mathf.Max(1, Mathf.Sqrt(Mathf.Abs(transactions[0].mod / transferSpeed))) / transactions.Count;
            while (transferTimer <= 1) {
                int val = (int)Mathf.Lerp(from, to, shiftCurve.Evaluate(transferTimer));

                label.text = val.ToString();

                transferTimer += Time.unscaledDeltaTime / duration;
                yield return null;
            }
            label.text = to.ToString();

            // Ensure that no transactions are currently in the process of shifting
            safeToAddNew = false;

            for (int i = 0; i < transactions.Count; i++) {
                // Each later entry starts i * shiftDelay later, which staggers the slide.
                lastTransaction = StartCoroutine(ShiftTransaction(i, i * shiftDelay));
            }

            // We should only wait for the transaction we want to be the source of truth. Defaulting to the last transaction for now
            yield return lastTransaction;
            // lastTransaction is cleared only when the front entry finishes and is removed, so
            // this loop holds until transactions has shrunk by one.
            while (lastTransaction != null) {
                yield return null;
            }

            safeToAddNew = true;

        }
        processTransactions = null;
        count = 0;
    }

    IEnumerator ShiftTransaction(int i, float delay) {

        RectTransform rect = transactions[i].rectTransform;
        TMP_Text label = transactions[i].label;
        UnityEngine.UI.Image image = transactions[i].graphic;
        Vector2 from = new Vector2(0, i * elementHeight);
        Vector2 to = new Vector2(0, i * elementHeight - elementHeight);

        float time = 0;

        while (rect != null && Mathf.Floor(rect.anchoredPosition.y) > to.y) {

            // delay is subtracted in curve time, not seconds: with shiftDelay 0.1 and
            // shiftDuration 0.3, entry 2 lags by 0.2 of the curve, about 0.06 seconds.
            rect.anchoredPosition = Vector2.Lerp(from, to, shiftCurve.Evaluate(time - delay));
            if (i == 0) {
                // The front entry fades on a curve run 1.5 times faster, so it turns transparent
                // before it finishes sliding out.
                Color fadeOut = Color.Lerp(Color.white, ProjectUtility.ColorAlpha(Color.white, 0), shiftCurve.Evaluate(time * 1.5f - delay));
                label.color = fadeOut;
                image.color = fadeOut;
            }

            time += Time.unscaledDeltaTime / shiftDuration;
            yield return null;
        }

        if (rect != null) {
            rect.anchoredPosition = to;
            if (i == 0) {
                transactions.RemoveAt(i);
                Destroy(rect.gameObject);
                lastTransaction = null; // Make extra sure this always ends
            }
        }
    }
    public GUIMoneyTransaction NewTransaction(int mod, string reason) {
        GUIMoneyTransaction entry = Instantiate(entryPrefab, prefabLocation);
        entry.mod = mod;
        entry.rectTransform.anchoredPosition = new Vector2(0, elementHeight * transactions.Count);

        entry.label.text = reason == string.Empty ? string.Empty :  "<color=#ededed>" + reason + "\t</color>";
        // Zero shows as green, since Mathf.Sign(0) returns 1.
        entry.label.text += Mathf.Sign(mod) >= 0 ? "<color=green>" + mod.ToString() + "</color>" : "<color=red>" + mod.ToString() + "</color>";

        return entry;

    }

}
