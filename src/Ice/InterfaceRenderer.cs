/*
 * Builds and runs the in-game overlay: upgrade buttons with matching stat lines, pause and game
 * speed controls, an upgrades-available label, a fading info message, team score labels, a
 * controller crosshair and a Unity progress bar image. Initialize picks one of three layouts from
 * the resolution mode, wires the click handlers and registers the elements with the screen.
 * Per-frame work happens in UpdateInterface, not the empty Update override; it reads player team
 * and game state and pushes values into the elements before calling base.Update. The progress
 * image is created in Initialize, shown in Start, hidden in Stop and destroyed in Exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BlueTween;
using UnityEngine.UI;

namespace Ice
{
    public class InterfaceRenderer : Screen
    {
        /// <summary>
        /// Shared by all instances and built once by the static constructor; its keys pair 0 with
        /// 0.6, 0.3 with 0.4, and both 0.7 and 1 with 0, with constant behavior outside that range.
        /// </summary>
        private static Curve controllerCrosshairTransparencyCurve;

        static InterfaceRenderer()
        {
            controllerCrosshairTransparencyCurve = new Curve {
                PreLoop = CurveLoopType.Constant,
                PostLoop = CurveLoopType.Constant
            };
            controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(1f, 0f));
            controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0.7f, 0f));
            controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0.3f, 0.4f));
            controllerCrosshairTransparencyCurve.Keys.Add(new CurveKey(0.0f, 0.6f));
        }

        private List<ScreenElement> buttons;
        private ButtonUpgradeSkill buttonAttack;
        private ButtonUpgradeSkill buttonHealth;
        private ButtonUpgradeSkill buttonSpeed;
        private Button buttonPause;
        private ButtonImage buttonGameSpeed;
        private Button gameSpeedLabel;
        private InterfaceStatsLine statsLineAttack;
        private InterfaceStatsLine statsLineHealth;
        private InterfaceStatsLine statsLineSpeed;
        private InterfaceUpgradesAvailLabel upgradesAvailLabel;
        private InterfaceInfoText interfaceInfoText;
        private InterfaceControllerCrosshair controllerCrosshair;
        private List<InterfaceTeamScore> teamScoreLabels = new List<InterfaceTeamScore>();

        /// <summary>
        /// State of the transient info message: ShowInfoText sets the text, color and a countdown
        /// in seconds, and UpdateInterface turns the countdown into infoTransparency in the range 0
        /// to 1 each frame.
        /// </summary>
        private float infoTransparency;
        private float infoTime;
        private Color infoColor;
        private string infoText;

        /// <summary>
        /// Unity UI image whose width shows progress toward the next upgrade; this screen creates
        /// it in Initialize and destroys it in Exit.
        /// </summary>
        private Image progressLineImage;
        
        /// <summary>
        /// Restarts the countdown at 4 seconds; a message shown while another is still visible
        /// replaces it and keeps the current transparency, so it does not fade in again from zero.
        /// </summary>
        public void ShowInfoText(string text, Color color)
        {
            infoTime = 4;
            infoText = text;
            infoColor = color;
        }

        private void InitializeTiny()
        {
            buttonAttack = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.2f, 0.2f),
                Size = 60,
                ControllerLabel = SkillType.Attack
            };
            buttonHealth = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f),
                Size = 60,
                ControllerLabel = SkillType.Health
            };
            buttonSpeed = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.8f, 0.2f),
                Size = 60,
                ControllerLabel = SkillType.Speed
            };
            buttonPause = new Button {
                Text = "<<",
                Position = IceCore.Resolution.Size.Part(0.05f, 0.08f),
                Font = "fonts/quadfont",
                Size = 90,
                Color = XnaColors.WhiteSmoke
            };
            buttonGameSpeed = new ButtonImage {
                Position = IceCore.Resolution.Size.Part(0.9f, 0.9f),
                Size = 70,
                Color = XnaColors.Orange,
                SizeMeasurment = SizeMeasurment.Vertical,
                BoundingScale = 1.4f,
                Offset = 10
            };
            gameSpeedLabel = new Button {
                Text = "Y",
                Position = IceCore.Resolution.Size.Part(0.92f, 0.94f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            statsLineAttack = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.22f, Text = "ATTACK:" 
            };
            statsLineHealth = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.52f, Text = "HEALTH:" 
            };
            statsLineSpeed = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.82f, Text = "SPEED:" 
            };
            upgradesAvailLabel = new InterfaceUpgradesAvailLabel { 
                Size = 50, 
                Position = IceCore.Resolution.Size.Part(0.95f, 0.35f) 
            };
            interfaceInfoText = new InterfaceInfoText() { 
                Size = 50, 
                Position = IceCore.Resolution.Size.Part(0.5f, 0.25f) };

            // Score icons 70 and text 60 here, against 50 and 40 in the tablet and normal layouts.
            InitTeamScoreInterface(70, 60);
        }
        
        /// <summary>
        /// Same row arrangement as the tiny layout, placed at 0.15 of the height instead of 0.2 and
        /// with smaller sizes.
        /// </summary>
        private void InitializeTablet()
        {
            buttonAttack = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.2f, 0.15f),
                Size = 40,
                ControllerLabel = SkillType.Attack
            };
            buttonHealth = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.15f),
                Size = 40,
                ControllerLabel = SkillType.Health
            };
            buttonSpeed = new ButtonUpgradeSkill() {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.8f, 0.15f),
                Size = 40,
                ControllerLabel = SkillType.Speed
            };
            buttonPause = new Button {
                Text = "<<",
                Position = IceCore.Resolution.Size.Part(0.05f, 0.07f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.WhiteSmoke
            };
            buttonGameSpeed = new ButtonImage {
                Position = IceCore.Resolution.Size.Part(0.9f, 0.9f),
                Size = 45,
                Color = XnaColors.Orange,
                SizeMeasurment = SizeMeasurment.Vertical,
                BoundingScale = 1.4f,
                Offset = 8
            };
            gameSpeedLabel = new Button {
                Text = "Y",
                Position = IceCore.Resolution.Size.Part(0.92f, 0.94f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };
            statsLineAttack = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.22f, Text = "ATTACK:" 
            };
            statsLineHealth = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.52f, Text = "HEALTH:" 
            };
            statsLineSpeed = new InterfaceStatsLine { 
                StatLineX = IceCore.Resolution.Width * 0.82f, Text = "SPEED:" 
            };
            upgradesAvailLabel = new InterfaceUpgradesAvailLabel() { 
                Size = 35, 
                Position = IceCore.Resolution.Size.Part(0.95f, 0.25f) 
            };
            interfaceInfoText = new InterfaceInfoText { 
                Size = 40, 
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f) 
            };

            InitTeamScoreInterface(50, 40);
        }
        
        /// <summary>
        /// Normal layout: the upgrade buttons stack in a column at x 0.75 and heights 0.5, 0.6 and
        /// 0.7, and the stat lines set StatLineY to those same heights instead of StatLineX, since
        /// InterfaceStatsLine reads only the field its own layout uses. The pause button shows "||"
        /// rather than "&lt;&lt;".
        /// </summary>
        private void InitializeNormal()
        {
            buttonAttack = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.75f, 0.5f),
                Size = 40,
                ControllerLabel = SkillType.Attack
            };
            buttonHealth = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.75f, 0.6f),
                Size = 40,
                ControllerLabel = SkillType.Health
            };
            buttonSpeed = new ButtonUpgradeSkill {
                Color = XnaColors.Orange,
                ColorHighlighted = XnaColors.Violet,
                Position = IceCore.Resolution.Size.Part(0.75f, 0.7f),
                Size = 40,
                ControllerLabel = SkillType.Speed
            };
            buttonGameSpeed = new ButtonImage {
                Position = IceCore.Resolution.Size.Part(0.9f, 0.9f),
                Size = 45,
                Color = XnaColors.Orange,
                SizeMeasurment = SizeMeasurment.Vertical,
                BoundingScale = 1.4f,
                Offset = 8
            };
            buttonPause = new Button {
                Text = "||",
                Position = IceCore.Resolution.Size.Part(0.1f, 0.1f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.WhiteSmoke
            };
            statsLineAttack = new InterfaceStatsLine {
                StatLineY = IceCore.Resolution.Height * 0.5f,
                Text = ":ATTACK"
            };
            statsLineHealth = new InterfaceStatsLine {
                StatLineY = IceCore.Resolution.Height * 0.6f,
                Text = ":HEALTH"
            };
            statsLineSpeed = new InterfaceStatsLine {
                StatLineY = IceCore.Resolution.Height * 0.7f,
                Text = ":SPEED"
            };
            upgradesAvailLabel = new InterfaceUpgradesAvailLabel {
                Size = 50,
                Position = IceCore.Resolution.Size.Part(0.76f, 0.4f)
            };
            interfaceInfoText = new InterfaceInfoText {
                Size = 40,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.2f)
            };

            InitTeamScoreInterface(50, 40);
        }

        /// <summary>
        /// Creates one score label per non-neutral team present at initialization; UpdateTeamScores
        /// later fills them by index, so the number of non-neutral teams must not grow past this
        /// count.
        /// </summary>
        private void InitTeamScoreInterface(float imageSize, float fontSize)
        {
            var nonNeutralTeams = IceCore.Game.Teams.Where(team => team.Neutral == false).ToList();
            for (int i = 0; i < nonNeutralTeams.Count; i++)
            {
                var label = new InterfaceTeamScore
                {
                    ImageSize = imageSize,
                    FontSize = fontSize
                };
                teamScoreLabels.Add(label);
            }
        }
                

        #region Unity
        private void InitUnity()
        {
            // Created before any layout code so Start, Stop and Exit can rely on it;
            // UpdateProgressImage keeps its color in step with the player team afterwards.
            progressLineImage = UIPrefabProvider.instance.CreateNewProgressImageItem() as Image;
            progressLineImage.color = IceCore.Game.PlayerTeam.Color;
        }
        #endregion

        #region ScreenElement
        public override void Initialize()
        {
            InitUnity();

            buttons = new List<ScreenElement>();
            if (IceCore.Resolution.TinyMode) {
                InitializeTiny();
            } else if (IceCore.Resolution.TabletMode) {
                InitializeTablet();
            } else {
                InitializeNormal();
            }

            // The crosshair is registered before every other element.
            controllerCrosshair = new InterfaceControllerCrosshair();
            AddElement(controllerCrosshair);

            // Passes false because the button has not been loaded yet; later callers pass true so
            // the new texture is loaded right away.
            UpdateGameSpeedButtonTexture(false);

            // Each upgrade click spends one available upgrade on its stat, only when at least one
            // is left; UpdateUpgradeButtons runs at once so the buttons reflect the new count
            // without waiting for the next frame.
            buttonAttack.Clicked += () =>
            {
                if (IceCore.Game.PlayerTeam.UpgradesAvailabe > 0) {
                    IceCore.Game.PlayerTeam.Attack++;
                    IceCore.Game.PlayerTeam.UpgradesAvailabe--;
                    UpdateUpgradeButtons();
                }
            };

            buttonHealth.Clicked += () =>
            {
                if (IceCore.Game.PlayerTeam.UpgradesAvailabe > 0) {
                    IceCore.Game.PlayerTeam.Health++;
                    IceCore.Game.PlayerTeam.UpgradesAvailabe--;
                    UpdateUpgradeButtons();
                }
            };

            buttonSpeed.Clicked += () =>
            {
                if (IceCore.Game.PlayerTeam.UpgradesAvailabe > 0) {
                    IceCore.Game.PlayerTeam.Speed++;
                    IceCore.Game.PlayerTeam.UpgradesAvailabe--;
                    UpdateUpgradeButtons();
                }
            };

            if (buttonPause != null)
            {
                buttonPause.Clicked += () => {
                    IceCore.ScreenManager.PushScreen(new ScreenPause());
                    IceCore.Game.IgnoreTap = 0;
                };
            }

            buttonGameSpeed.Pressed += () =>
            {
                IceCore.Game.IgnoreTap = 0;
            };

            buttonGameSpeed.Clicked += () =>
            {
                IceCore.Game.ToggleGameSpeed();
                IceCore.Game.IgnoreTap = 0;
            };

            AddElement(buttonAttack);
            AddElement(buttonHealth);
            AddElement(buttonSpeed);
            AddElement(statsLineAttack);
            AddElement(statsLineHealth);
            AddElement(statsLineSpeed);
            AddElement(upgradesAvailLabel);
            AddElement(interfaceInfoText);
            foreach (var scoreLabel in teamScoreLabels)
            {
                AddElement(scoreLabel);
            }

            // The game speed button is added only in premium mode, and its label also needs a
            // connected controller that the saved settings do not disable.
            if (IceCore.IsPremium)
            {
                AddElement(buttonGameSpeed);
                if (IceCore.ControllerInput.HasConnectedController && IceCore.SaveManager.DisableController == false)
                {
                    AddElement(gameSpeedLabel);
                }
            }
            if (buttonPause != null)
            {
                AddElement(buttonPause);
            }
            // Runs last, after every element has been added.
            base.Initialize();
        }

        /// <summary>
        /// Shows the image and sets its width immediately so the first frame does not show a stale
        /// bar.
        /// </summary>
        public override void Start()
        {
            progressLineImage.gameObject.SetActive(true);
            UpdateProgressImage();
            base.Start();
        }

        public override void Stop()
        {
            progressLineImage.gameObject.SetActive(false);
            base.Stop();
        }

        /// <summary>
        /// The image is destroyed here, so Start and Stop must not run after Exit.
        /// </summary>
        public override void Exit()
        {
            UIPrefabProvider.instance.DestroyItem(progressLineImage.gameObject);
            base.Exit();
        }
        /// <summary>
        /// Does nothing; the per-frame work is in UpdateInterface, which calls base.Update itself.
        /// </summary>
        public override void Update(float dt)
        {
        }

        /// <summary>
        /// Advances the info fade, places the game speed label, then refreshes every element from
        /// game state before handing the same dt to base.Update.
        /// </summary>
        public void UpdateInterface(float dt)
        {
            if (infoTime > 0)
            {
                infoTime -= dt;
                // Fades in at 3.333333 per second, reaching full opacity after about 0.3 s; with
                // dt 0.1 transparency rises by about 0.333 per frame and is clamped at 1.
                infoTransparency += 3.333333f * dt;
                if (infoTransparency > 1) infoTransparency = 1;
            }
            else
            {
                // After the countdown ends it fades out at 1.428571 per second, about 0.7 s from
                // full to zero, and is clamped at 0.
                infoTransparency -= 1.428571f * dt;
                if (infoTransparency < 0) infoTransparency = 0;
            }
            if (IceCore.IsPremium)
            {
                try {
                    // Places the label at the button position plus 60% of its scaled size times
                    // the resolution scale; an exception here is logged and the rest of the update
                    // still runs.
                    gameSpeedLabel.ProperPosition = buttonGameSpeed.Position + buttonGameSpeed.GetScaledSize().Part(0.6f, 0.6f) * IceCore.Resolution.Scale;
                } catch (Exception ex) {
                    Debug.LogException(ex);
                }
            }
            UpdateUpgradeButtons();
            UpdateProgressImage();
            UpdateStatsLine();
            UpdateUpgradesAvailableLabel();
            UpdateTeamScores();
            UpdateInfoText();
            UpdateControllerCrosshair();
            base.Update(dt);
        }

        private void UpdateControllerCrosshair()
        {
            controllerCrosshair.Visible = IceCore.ControllerInput.HasConnectedController && IceCore.SaveManager.DisableController == false;
        }

        private void UpdateTeamScores()
        {
            // Hides every label first so that labels beyond the current number of non-neutral
            // teams stay hidden.
            for (int i = 0; i < teamScoreLabels.Count; i++)
            {
                teamScoreLabels[i].Visible = false;
            }

            var nonNeutralTeams = IceCore.Game.Teams.Where(team => team.Neutral == false).ToList();

            float distance;
            if (IceCore.Resolution.TinyMode)
            {
                distance = 110 * IceCore.Resolution.Scale;
            }
            else
            {
                distance = 80 * IceCore.Resolution.Scale;
            }

            for (int i = 0; i < nonNeutralTeams.Count; i++)
            {
                var team = nonNeutralTeams[i];
                float y;
                if (IceCore.Resolution.TinyMode)
                {
                    // Rows are centered on 0.55 of the height in tiny mode and 0.5 otherwise; with
                    // 3 teams, Height 720, Scale 1 and tiny spacing 110, rows land at 396 - 110 =
                    // 286, then 396 and 506.
                    y = IceCore.Resolution.Height * 0.55f + distance * i - (nonNeutralTeams.Count - 1) / 2f * distance;
                }
                else
                {
                    y = IceCore.Resolution.Height * 0.5f + distance * i - (nonNeutralTeams.Count - 1) / 2f * distance;
                }

                Vector2 squarePos = new Vector2(60 * IceCore.Resolution.Scale, y);
                Vector2 textPos = new Vector2(120 * IceCore.Resolution.Scale, y);

                var scoreLabel = teamScoreLabels[i];
                scoreLabel.Visible = true;
                scoreLabel.Color = team.Color;
                scoreLabel.PositionSquare = squarePos;
                scoreLabel.PositionText = textPos;
                // The number shown is the size of the team's station list.
                scoreLabel.Text = team.StationList.Count.ToString();
            }
        }

        private void UpdateUpgradesAvailableLabel()
        {
            var upgradesAvail = IceCore.Game.PlayerTeam.UpgradesAvailabe;
            // 1 gives "1 UPGRADE!" and 3 gives "3 UPGRADES!"; at 0 the label is hidden instead.
            var upgradesText = upgradesAvail + " UPGRADE" + (upgradesAvail != 1 ? "S!" : "!");

            if (upgradesAvail > 0)
            {
                upgradesAvailLabel.Visible = true;
                upgradesAvailLabel.Text = upgradesText;
            }
            else
            {
                upgradesAvailLabel.Visible = false;
            }
        }

        private void UpdateProgressImage()
        {
            var teamColor = IceCore.Game.PlayerTeam.Color;
            // Width is 1280 times the upgrade progress value and is not scaled by resolution,
            // while the height of 10 is; a value of 0.5 gives a bar 640 wide.
            var progressLine = new Vector2(1280 * IceCore.Game.PlayerTeam.GetNextUpgradePercentage(), 10 * IceCore.Resolution.Scale);
            progressLineImage.color = teamColor;
            progressLineImage.rectTransform.sizeDelta = progressLine;
        }

        /// <summary>
        /// A button is active only when at least one upgrade is available and its stat is below 10;
        /// Attack at 10 leaves the attack button inactive even with upgrades left to spend.
        /// </summary>
        private void UpdateUpgradeButtons()
        {
            if (IceCore.Game.PlayerTeam.UpgradesAvailabe > 0)
            {
                Team playerTeam = IceCore.Game.PlayerTeam;
                if (playerTeam.Attack < 10)
                {
                    buttonAttack.Active = true;
                }
                else
                {
                    buttonAttack.Active = false;
                }
                if (playerTeam.Health < 10)
                {
                    buttonHealth.Active = true;
                }
                else
                {
                    buttonHealth.Active = false;
                }
                if (playerTeam.Speed < 10)
                {
                    buttonSpeed.Active = true;
                }
                else
                {
                    buttonSpeed.Active = false;
                }
            }
            else
            {
                buttonAttack.Active = false;
                buttonHealth.Active = false;
                buttonSpeed.Active = false;
            }
        }

        /// <summary>
        /// Chooses the sprite for the current game speed; any speed other than Normal or Fast
        /// leaves the texture null.
        /// </summary>
        public void UpdateGameSpeedButtonTexture(bool alreadyInitialized)
        {
            Sprite texture = null;
            switch (IceCore.Game.GameSpeed)
            {
                case GameSpeed.Normal:
                    texture = SpriteImageProvider.instance.GamespeedNormalSprite;
                    break;
                case GameSpeed.Fast:
                    texture = SpriteImageProvider.instance.GamespeedFastSprite;
                    break;
            }
            buttonGameSpeed.Texture = texture;
            if (alreadyInitialized)
            {
                buttonGameSpeed.LoadContent();
            }
        }

        /// <summary>
        /// Copies the player's three stat levels as strings; each InterfaceStatsLine formats its
        /// value on its own update.
        /// </summary>
        private void UpdateStatsLine()
        {
            statsLineAttack.Value = IceCore.Game.PlayerTeam.Attack.ToString();
            statsLineHealth.Value = IceCore.Game.PlayerTeam.Health.ToString();
            statsLineSpeed.Value = IceCore.Game.PlayerTeam.Speed.ToString();
        }
        #endregion

        /// <summary>
        /// Forwards the message state each frame; the text stays set after the fade ends, and only
        /// its transparency reaches 0.
        /// </summary>
        private void UpdateInfoText()
        {
            interfaceInfoText.Text = this.infoText;
            interfaceInfoText.Color = this.infoColor;
            interfaceInfoText.Transparency = this.infoTransparency;
        }

        public override void Draw()
        {
        }

        private void DrawControllerCrosshair()
        {
        }
        private void DrawUpgradeProgress()
        {
        }
        private void DrawInfoTextTablet()
        {
            
        }
        private void DrawInfoTextTiny()
        {
         
        }
        private void DrawDebug()
        {
        }
        // Stats
        private void DrawStatsTablet()
        {
        }
        private void DrawStatsTiny()
        {
        }
        private void DrawStats()
        {
        }
        private void DrawStatsLineTablet(string value, string text, float x)
        {
        }
        private void DrawStatsLineTiny(string value, string text, float x)
        {
        }
        private void DrawStatsLine(string value, string text, float y)
        {
        }
        private void DrawTeamScores()
        {
        }
    }
}
