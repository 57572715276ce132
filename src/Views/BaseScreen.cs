/*
 * Base class of every view. The constructor clones the prefab at Resources path "Views/<name>",
 * sizes it to root and links an optional "Back" button to ExecuteBackClick. DialogBox lays a modal
 * over root and tracks it with dialogActive and dialogNo, so ExecuteBackClick closes an open
 * dialog as "No" before it falls back to the screen's back action. Subclasses override Update and
 * FixedUpdate, which Main calls each frame.
 */
using UnityEngine;
using System;

namespace Views
{
    public abstract class BaseScreen
    {
        /// <summary>
        /// Main.RemoveScreen destroys this panel's GameObject when it switches screens.
        /// </summary>
        private dfPanel _container;
        protected Action BackClick;
        private dfControl root;

        /// <summary>
        /// True while a modal is open. Every close path checks it, so a dialog closes and runs its
        /// callback only once, even if Yes, No, the background and Escape all fire.
        /// </summary>
        private bool dialogActive;
        private Action dialogNo;

        protected BaseScreen(dfControl root, string containerName, Action doBack)
        {
            _container = ((GameObject) UnityEngine.Object.Instantiate(Resources.Load("Views/"+containerName))).GetComponent<dfPanel>();
            root.AddControl(container);
            container.RelativePosition = Vector2.zero;
            container.Size = new Vector2(root.Width, root.Height);
            this.root = root;
            var backButton =
                container.Find<dfButton>("Back");
            // The Back button is optional; screens without one are left only through Escape or
            // their own controls.
            if (backButton != null)
                backButton.Click +=
                    (dfControl dfControl, dfMouseEventArgs args) => ExecuteBackClick();
            BackClick = doBack;
        }

        public dfPanel container { get { return _container; } }

        public virtual void Update()
        {
        }

        public virtual void FixedUpdate()
        {

        }

        public void ExecuteBackClick()
        {
            if (dialogActive)
            {
                this.dialogNo();
                return;
            }
            BackClick();
        }

        public void DialogBox(String text, Action onYes = null, Action onNo = null, String yesText = "Yes", String noText = "No")
        {
            dfPanel modal
                = (dfPanel) UnityEngine.Object.Instantiate(Resources.Load<dfPanel>("Views/Dialog"));

            root.AddControl(modal);
            modal.RelativePosition = Vector2.zero;
            modal.Size = new Vector2(root.Width, root.Height);
            // The high z-index puts the modal above the screen's own controls.
            modal.zindex = 1000;
            modal.Find<dfRichTextLabel>("Text").Text = text;

            dfButton yesButton = modal.Find<dfButton>("Yes");
            dfButton noButton = modal.Find<dfButton>("No");

            yesButton.Text = yesText;
            noButton.Text = noText;

            dfPanel background 
                = modal.Find<dfPanel>("Background");
            // Without onYes, the Yes label is cleared and No reads "Back", so the dialog acts as a
            // message box that only closes.
            if (onYes != null)
                yesButton.Click +=
                    (dfControl dfControl, dfMouseEventArgs args) =>
                    {
                        if (!dialogActive) return;
                        dialogActive = false;
                        UnityEngine.Object.Destroy(modal.gameObject);
                        onYes();
                    };
            else
            {
                yesButton.Text = String.Empty;
                noButton.Text = "Back";
            }

            // Each new dialog replaces dialogNo, so Escape only affects the most recently opened
            // dialog.
            dialogNo = () =>
            {
                if (!dialogActive) return;
                dialogActive = false;
                UnityEngine.Object.Destroy(modal.gameObject);
                if (onNo != null)
                    onNo();
            };

            noButton.Click +=
                (dfControl dfControl, dfMouseEventArgs args) =>
                {
                    dialogNo(); 
                };


            // Clicking the background outside the box counts as "No".
            background.Click +=
                (dfControl dfControl, dfMouseEventArgs args) =>
                {
                    dialogNo();
                };

            // Set only after all handlers are attached; until then every handler returns at once.
            dialogActive = true;
        }
    }
}
