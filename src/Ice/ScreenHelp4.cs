/*
 * Last help page, stating the win and lose conditions; its button does not change screens but runs
 * the caller's Finished callback, so what follows the help sequence is decided by whoever filled
 * in ScreenHelpData.
 */
namespace Ice
{
    /// <summary>
    /// Win and lose conditions
    /// </summary>
    public class ScreenHelp4 : Screen
    {
        public ScreenHelpData HelpData { get; set; }

        public override void Initialize()
        {
            // Each condition is a size-60 orange heading followed 0.11 lower by a size-40 line: y
            // 0.2 and 0.31, then 0.48 and 0.59.
            var text1 = new Button
            {
                Text = "YOU WIN",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.Orange,
            };

            var text2 = new Button
            {
                Text = "WHEN YOU CAPTURE ALL THE BASES!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.31f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.WhiteSmoke,
            };

            var text3 = new Button
            {
                Text = "YOU LOSE",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.Orange,
            };

            var text4 = new Button
            {
                Text = "WHEN YOU LOSE THEM ALL!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.59f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.WhiteSmoke,
            };

            var next = new Button
            {
                Text = "OK, GOT IT!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.YellowGreen,
            };
            // With Finished null, this handler does nothing on click.
            next.Clicked += () =>
            {
                if (HelpData.Finished != null)
                    HelpData.Finished();
            };

            AddElement(text1);
            AddElement(text2);
            AddElement(text3);
            AddElement(text4);
            AddElement(next);

            base.Initialize();
        }

        /// <summary>
        /// The back key still works on the last page, running the Back callback and then the base
        /// handler; HelpData must be set.
        /// </summary>
        protected override void OnBackKey()
        {
            if (HelpData.Back != null)
                HelpData.Back();

            base.OnBackKey();
        }

        public override void Exit()
        {
            HelpData = null;
            base.Exit();
        }
    }
}
