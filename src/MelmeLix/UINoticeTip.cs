/*
 * A two-button dialog whose child objects are found by name once, in Awake; each show replaces the
 * texts, labels and button actions.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MelmeLix
{
    /// <summary>
    /// The notice with a title, a text and two buttons; pressing a button hides the tip and runs that button's action.
    /// </summary>
    public class UINoticeTip : MonoBehaviour
    {
        private Text txtTitle;
        private Text txtContent;
        private Button btnLeft;
        private Button btnRight;

        void Awake()
        {
            // Each child must exist under exactly these names; if one is missing, Find returns
            // null and this line throws.
            txtTitle = transform.Find("Title").GetComponent<Text>();
            txtContent = transform.Find("Content").GetComponent<Text>();
            btnLeft = transform.Find("LeftBtn").GetComponent<Button>();
            btnRight = transform.Find("RightBtn").GetComponent<Button>();
        }

        public void ShowTwoBtnTip(string title, string content, string leftLabel, string rightLabel,
            UnityAction leftAction, UnityAction rightAction)
        {
            // Activating first also runs Awake on the first show, so the fields are set before
            // they are used.
            gameObject.SetActive(true);
            txtTitle.text = title;
            txtContent.text = content;
            SetButton(btnLeft, leftLabel, leftAction);
            SetButton(btnRight, rightLabel, rightAction);
        }

        private void SetButton(Button button, string label, UnityAction action)
        {
            button.GetComponentInChildren<Text>().text = label;
            // Without clearing, each show would add another listener and earlier actions would
            // fire too. Listeners set in the inspector are not removed.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // Hiding before running the action lets the action show the tip again.
                gameObject.SetActive(false);
                if (action != null)
                {
                    action();
                }
            });
        }
    }
}
