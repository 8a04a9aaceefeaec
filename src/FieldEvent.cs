/*
 * Holds the settings for one spawn or event point on a field: category, enemy tier, zone, timer, a
 * linked event and a forced enemy id. CopyFrom copies these settings from a source event found
 * through a source-to-copy dictionary. It takes the position and rotation from the source's
 * tr_for_create, so SetCreateTransform must already have run on the source. Awake registers the
 * component as World.mainHero when the point is a StartHero point.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldEvent : MonoBehaviour
{
    public enum Category
    {
        StartHero,
        EnemyWait,
        EnemyBlitzNear,
        EnemyBlitzTimer,
        EnemyBlitzDependent,            // next small enemy use this point
        LabyrinthEnemy,
        LabyrinthBuff,
        TeamStartHero,
        TeamStartEnemy,
        StartEnemy,
        EnemyWave,
    }

    public enum Enemy
    {
        Weak,
        Strong,
        Boss,
        BossAssistant,
        /// <summary>
        /// Normal has the same value as Weak, so the two compare equal.
        /// </summary>
        Normal = Weak,
    }

    public Category event_category = Category.EnemyWait;
    public Enemy enemy = Enemy.Weak;
    public int zone = -1;
    public float timer;                         // used for small zone
    public FieldEvent awake_event;  // if there is neccessary for waiting, set waiting point and this point to event (no need for blitz)
    public bool die_for_finish = false;         // finish scenario clear all enemy
    public Vector3 pos_cancel = Vector3.zero;	// return to original position in specific local position
    public int force_enemy_id = -1;			// use forcely this enemy id
    public int wave_idx = 0;

    internal Transform tr_for_create;

    public void SetCreateTransform(Transform trTo)
    {
        tr_for_create = trTo;
    }

    /// <summary>
    /// replaceEvt maps each source event to its copy, and a reverse lookup by value finds this
    /// copy's source. If the source's awake_event is not a key in the dictionary, the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public void CopyFrom(Dictionary<FieldEvent, FieldEvent> replaceEvt)
    {
        FieldEvent srcKey = null;
        foreach (var pair in replaceEvt)
        {
            if (pair.Value == this)
            {
                srcKey = pair.Key;
                break;
            }
        }
        // This uses Unity's object truth test, so a destroyed source counts the same as no match.
        if (!srcKey)
        {
            Debug.LogError("Can not copy " + name + " event");
            return;
        }

        {   // attribute
            transform.localPosition = srcKey.tr_for_create.localPosition;
            transform.localRotation = srcKey.tr_for_create.localRotation;
            // Scale is reset rather than copied.
            transform.localScale = Vector3.one;
        }

        event_category = srcKey.event_category;
        enemy = srcKey.enemy;
        zone = srcKey.zone;
        timer = srcKey.timer;
        // The link is remapped to the matching copy, so a copied set points among its own copies
        // and not back at the sources.
        awake_event = (srcKey.awake_event == null) ? null : replaceEvt[srcKey.awake_event];
        die_for_finish = srcKey.die_for_finish;
        pos_cancel = srcKey.pos_cancel;
        force_enemy_id = srcKey.force_enemy_id;
    }

    [HideInInspector]
    public Transform trTar;
    [HideInInspector]
    public GameObject objTar;
    /// <summary>
    /// obj must not be null, because its transform is read at once.
    /// </summary>
    public void SetTarget(GameObject obj)
    {
        objTar = obj;
        trTar = obj.transform;
    }

    void Awake()
    {
        // If no UnitBattle is attached, GetComponent returns null and World.mainHero becomes null.
        if (event_category == Category.StartHero)
            World.mainHero = GetComponent<UnitBattle>();
    }
}
