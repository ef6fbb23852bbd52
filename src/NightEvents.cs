/*
 * Runs random sound events through the night: the night signal from TimeOfDayManager starts a
 * coroutine that waits, picks a spook event at random, plays its clip through AudioManager and
 * calls the handler it names by message, repeating until the day signal stops it. The aggressive
 * event type also carries a DestructableBundle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NightEvents : MonoBehaviour
{
    [System.Serializable]
    public class NightEvent
    {
        public AudioClip clip;
        public string eventName;
    }

    [System.Serializable]
    public class NightAgressiveEvent : NightEvent
    {
        public DestructableBundle destructables;
        public void DestroyOne()
        {
            destructables.DestroyDestructable();
        }

    }

    [SerializeField] List<NightEvent> spookEvents;
    [SerializeField] List<NightAgressiveEvent> foodAgressiveEvents;
    [SerializeField] List<NightAgressiveEvent> woodAgressiveEvents;

    [SerializeField] float waitTimeLowPassive;
    [SerializeField] float waitTimeHighPassive;

    bool keepCalling;
    Coroutine nightRoutine;


    void Start()
    {
        TimeOfDayManager.OnNight += CallNightEvents;
        TimeOfDayManager.OnDay += StopNightEvents;
    }

    void OnDestroy()
    {
        TimeOfDayManager.OnNight -= CallNightEvents;
        TimeOfDayManager.OnDay -= StopNightEvents;
    }

    void CallNightEvents()
    {
        Debug.Log("HAcer cosas locas en la noche");
        keepCalling = true;
        // The wait is drawn once per night, so every event that night is spaced by the same
        // interval.
        float waitTime = Random.Range(waitTimeLowPassive, waitTimeHighPassive);
        nightRoutine = StartCoroutine(WaitAndDo(waitTime));
    }

    IEnumerator WaitAndDo(float waitTime)
    {
        while (keepCalling)
        {
            yield return new WaitForSeconds(waitTime);
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // Count - 1.
            int rand = Random.Range(0, spookEvents.Count);
            ProcessEvent(spookEvents[rand]);
        }
    }

    void ProcessEvent(NightEvent e)
    {
        AudioManager.Instance.PlaySound(e.clip, 1.0f);
        // The handler is the method of the NightEvents region that eventName names.
        SendMessage(e.eventName);
    }

    void StopNightEvents()
    {

        keepCalling = false;
        // Clearing keepCalling alone would end the loop only after the current wait; stopping the
        // coroutine ends it at once.
        if (nightRoutine != null)
        {
            StopCoroutine(nightRoutine);
            nightRoutine = null;
        }
    }


    #region NightEvents

    void PlaySonido()
    {
        Debug.Log("Play sonido");
    }

    void AtaqueEnemigo()
    {
        Debug.Log("Ataque Enemigo");
    }

    void OtraCosa()
    {
        Debug.Log("Otra Cosa");
    }
    #endregion
}
