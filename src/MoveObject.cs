/*
 * Moves its object through a list of target transforms at a set speed, updating sorting depth each
 * step. Targets come from the inspector or from walk. Walk resolves cutscene entity names and
 * derives the speed so the whole path takes a given time. It also starts a walk animation and
 * marks the component to face its motion and remove itself on arrival. Update advances to the next
 * target once within one unit and plays an optional final animation after the last.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MoveObject : MonoBehaviour
{
    public float m_Speed = 40;
    public Transform[] m_Targets;
    public string m_FinalAnimation;

    private int m_TargetIndex = 0;
    UpdateDepth m_UpdateDepth;

    bool m_DestroyOnFinished = false;
    bool m_HandleFacing = false;

    void Awake()
    {
        m_UpdateDepth = GetComponent<UpdateDepth>();
    }

    /// <summary>
    /// targets is a comma-separated list of entity names; anims is either "anim[,finalAnim]" or
    /// "seconds:anim[,finalAnim]", e.g. "2.5:walk,idle" walks for 2.5 seconds and then plays idle.
    /// </summary>
    public void walk(string targets, string anims) {
        m_DestroyOnFinished = true;
        m_HandleFacing = true;

        string[] splits = targets.Split(',');
        m_Targets = new Transform[splits.Length];
        for (int i = 0; i < splits.Length; i++) {
            m_Targets[i] = Cutscene.getEntity(splits[i]).transform;
        }

        float duration = 1;
        List<string> anim_splits = null;
        if (anims.Contains(":")) {
            string[] stimes = anims.Split(':');
            // Invariant culture makes "2.5" parse the same under any locale setting.
            duration = float.Parse(stimes[0], System.Globalization.CultureInfo.InvariantCulture);
            anim_splits = new List<string>(stimes[1].Split(','));
        }
        else {
            anim_splits = new List<string>(anims.Split(','));
        }

        // Sums the straight-line legs from the current position through each target; e.g. legs of
        // 30 and 50 with a duration of 2 give a speed of 40 units per second.
        float distance = 0;
        Vector2 lastPos = transform.position;
        for (int i = 0; i < m_Targets.Length; i++) {
            distance += Vector2.Distance(lastPos, m_Targets[i].position);
            lastPos = m_Targets[i].position;
        }

        m_Speed = distance / duration;

        // Split always yields at least one entry, so the first name is always played.
        if (anim_splits.Count > 0) {
            var anim = GetComponent<AnimatedSprite>();
            if (anim == null) {
                anim = GetComponentInChildren<AnimatedSprite>();
            }
            Debug.Log(anim + " PLAY ======= " + anim_splits[0]);
            anim.Play(anim_splits[0]);
        }

        if (anim_splits.Count > 1) {
            m_FinalAnimation = anim_splits[1];
        }
    }

    void Update()
    {
        // Once every target is reached nothing more happens; movers set up in the inspector stay
        // put with the component still enabled.
        if (m_TargetIndex < m_Targets.Length) {
            Vector3 targetPos = m_Targets[m_TargetIndex].transform.position;

            // Side is taken before this frame's step, so facing follows where the target lay at
            // the start of the frame.
            bool targetRight = targetPos.x > transform.position.x;
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * m_Speed);
            if (m_UpdateDepth != null) {
                m_UpdateDepth.updateDepth();
            }

            // Within one unit counts as arrived, so the next leg starts from there without
            // snapping exactly onto this target.
            if (Vector2.Distance(transform.position, targetPos) < 1) {
                m_TargetIndex++;
                if (m_TargetIndex >= m_Targets.Length) {
                    if (!String.IsNullOrEmpty(m_FinalAnimation)) {
                        var anim = GetComponent<AnimatedSprite>();
                        if (anim == null) {
                            anim = GetComponentInChildren<AnimatedSprite>();
                        }
                        if (anim != null) {
                            anim.Play(m_FinalAnimation);
                        }
                    }
                    if (m_DestroyOnFinished) {
                        // Disabled as well as destroyed, because Destroy only takes effect at the
                        // end of the frame.
                        this.enabled = false;
                        Destroy(this);
                    }
                }
            }
            else if (m_HandleFacing) {
                // Facing is the sign of scale.x, positive meaning right; it flips only when it
                // disagrees with the target side, and only for walk-driven moves.
                bool isFacingRight = transform.localScale.x > 0;
                if (isFacingRight != targetRight) {
                    Vector3 scale = transform.localScale;
                    scale.x = Mathf.Abs(scale.x) * (targetRight ? 1 : -1);
                    transform.localScale = scale;
                }
            }
        }

    }
}
