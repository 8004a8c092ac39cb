/*
 * Third help page, about capturing bases: two station images drawn at the same spot, one tinted
 * with the team colour and one in WhiteSmoke, with small good and bad markers above them and two
 * text lines listing the capture conditions. NEXT passes the shared ScreenHelpData to ScreenHelp4,
 * and the back key and Exit behave as on the earlier pages.
 */
namespace Ice
{
    /// <summary>
    /// Station capturing.
    /// </summary>
    public class ScreenHelp3 : Screen
    {
        public ScreenHelpData HelpData { get; set; }

        public override void Initialize()
        {
            var text1 = new Button
            {
                Text = "CAPTURING BASES",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.15f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke,
            };

            // Both station images share position (0.5, 0.35) and size 500, so they overlap; this
            // one takes TeamColor, which needs HelpData set before Initialize.
            var imageBase = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpStationOwn,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.35f),
                Size = 500f,
                Color = HelpData.TeamColor
            };

            var imageEnemyBase = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpStationEnemy,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.35f),
                Size = 500f,
                Color = XnaColors.WhiteSmoke
            };

            // The two markers sit symmetrically about the centre line, at x 0.43 and 0.57 (0.5
            // minus and plus 0.07), both at y 0.26.
            var imageGood = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpGood,
                Position = IceCore.Resolution.Size.Part(0.43f, 0.26f),
                Size = 40f,
                Color = XnaColors.YellowGreen
            };

            var imageBad = new ButtonImage
            {
                Texture = SpriteImageProvider.instance.HelpBad,
                Position = IceCore.Resolution.Size.Part(0.57f, 0.26f),
                Size = 40f,
                Color = XnaColors.Orange
            };

            // The heading uses size 40 and the two conditions below it size 25, at y 0.6, 0.67 and
            // 0.72, so spaced 0.07 and then 0.05 apart.
            var text2 = new Button
            {
                Text = "BASE CAN BE CAPTURED WHEN:",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.6f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.Orange,
            };

            var text3 = new Button
            {
                Text = "IT IS CONNECTED WITH YOUR BASE",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.67f),
                Font = "fonts/quadfont",
                Size = 25,
                Color = XnaColors.WhiteSmoke,
            };

            var text4 = new Button
            {
                Text = "ITS HEALTH IS 0",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.72f),
                Font = "fonts/quadfont",
                Size = 25,
                Color = XnaColors.WhiteSmoke,
            };

            var next = new Button
            {
                Text = "NEXT",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 80,
                Color = XnaColors.YellowGreen,
            };
            next.Clicked += () =>
            {
                var nextScreen = new ScreenHelp4();
                nextScreen.HelpData = HelpData;
                IceCore.ScreenManager.ChangeScreen(nextScreen);
            };

            AddElement(text1);
            AddElement(next);
            // The own-base image is added before the enemy-base image that shares its position.
            AddElement(imageBase);
            AddElement(imageEnemyBase);
            AddElement(imageGood);
            AddElement(imageBad);
            AddElement(text2);
            AddElement(text3);
            AddElement(text4);

            base.Initialize();
        }

        /// <summary>
        /// Runs the caller's Back callback if there is one, then the base handler; HelpData must
        /// still be set.
        /// </summary>
        protected override void OnBackKey()
        {
            if (HelpData.Back != null)
                HelpData.Back();

            base.OnBackKey();
        }

        public override void Exit()
        {
            // Drops only this screen's link to the shared ScreenHelpData; ScreenHelp4 keeps the
            // reference it was given.
            HelpData = null;
            base.Exit();
        }
    }
}
