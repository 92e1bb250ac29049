using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code
{
    /// <summary>
    /// What an enthralled person can do to someone within their reach: each choice closes this and
    /// asks for the second person on the court view.
    /// </summary>
    public class PopupInterpersonalActions : PopupActions
    {
        public Person agent;

        public void shareViews()
        {
            begin(SelectionInterpersonal.SHARE_VIEWS);
        }

        public void empty()
        {
            begin(SelectionInterpersonal.EMPTY);
        }

        public void alterVote()
        {
            begin(SelectionInterpersonal.ALTER_VOTE);
        }

        public void begin(int action)
        {
            dismiss();
            world.ui.setStateSelect(new SelectionInterpersonal(world, agent, action));
        }
    }
}
