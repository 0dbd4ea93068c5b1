/*
 * Base component for quest actions; subclasses override startAction, which does nothing here.
 */
using UnityEngine;

public class IQuestAction : MonoBehaviour
{
    public virtual void startAction() {
    }
}
