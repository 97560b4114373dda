using UnityEngine;

/// <summary>
/// The player feedback form (F8), held by MetaUIManager.feedbackForm. The feedback service it sent
/// to can't be reached from this program and nothing in the game opens or submits the form, so it
/// is only the component the reference points at.
/// </summary>
public class FeedbackForm : MonoBehaviour
{
}
