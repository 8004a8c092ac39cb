/*
 * Sets up a new game: the player picks a world size, difficulty, control mode and team color. Each
 * option list pairs a display label with an enum value, and an index field chooses the entry. A
 * plain click steps the index forward and a side click steps it by the side value, and either one
 * rebuilds the label. StartClicked builds an IceGame from the chosen entries and passes it along a
 * chain of screens: help on the first run, then ScreenGameLoading, then an optional controller
 * overview and ad, ending at ScreenGame. Changing world size and the PRO difficulty both depend on
 * IceCore.IsPremium.
 */
using System.Collections.Generic;
using System.Linq;
using BlueTween;
using UnityEngine;

namespace Ice
{
    public class ScreenPlay : Screen
    {
        public ScreenPlay()
        {
            // The labels differ from the enum names: NORMAL maps to WorldSize.Tiny, BIG to Small
            // and HUGE to Normal. Index 0 is the default in every list, so a fresh screen starts
            // on NORMAL size, Normal difficulty and Simple control.
            this.worldSizeSettings = new List<KeyValuePair<string, WorldSize>>();
            this.worldSizeSettings.Add(new KeyValuePair<string, WorldSize>("NORMAL", WorldSize.Tiny));
            this.worldSizeSettings.Add(new KeyValuePair<string, WorldSize>("BIG", WorldSize.Small));
            this.worldSizeSettings.Add(new KeyValuePair<string, WorldSize>("HUGE", WorldSize.Normal));

            this.difficultySettings = new List<KeyValuePair<string, DifficultyMode>>();
            this.difficultySettings.Add(new KeyValuePair<string, DifficultyMode>("NORMAL", DifficultyMode.Normal));
            this.difficultySettings.Add(new KeyValuePair<string, DifficultyMode>("EASY", DifficultyMode.Easy));
            this.difficultySettings.Add(new KeyValuePair<string, DifficultyMode>("HARD", DifficultyMode.Hard));
            // PRO is added only if premium is active when the screen is constructed; the list is
            // never rebuilt afterwards.
            if (IceCore.IsPremium)
            {
                this.difficultySettings.Add(new KeyValuePair<string, DifficultyMode>("PRO", DifficultyMode.Pro));
            }

            this.controlSettings = new List<KeyValuePair<string, ControlMode>>();
            this.controlSettings.Add(new KeyValuePair<string, ControlMode>("SIMPLE", ControlMode.Simple));
            this.controlSettings.Add(new KeyValuePair<string, ControlMode>("ADVANCED", ControlMode.Advanced));
        }

        private List<KeyValuePair<string, WorldSize>> worldSizeSettings;
        private List<KeyValuePair<string, DifficultyMode>> difficultySettings;
        private List<KeyValuePair<string, ControlMode>> controlSettings;

        private Button size;
        private Button team;
        private Button difficulty;
        private Button mode;
        private Button start;
        private Button back;
        private ButtonSelectColorContainer colorContainer;

        /// <summary>
        /// Indices into the three settings lists; the click handlers keep each one in range by
        /// wrapping.
        /// </summary>
        private int sizeSelected = 0;
        private int difficultySelected = 0;
        private int controlSelected = 0;

        /// <summary>
        /// Static, so it is read from Balance.TeamColors once for the type and shared by every
        /// instance.
        /// </summary>
        private static Color[] colors = Balance.TeamColors;

        private void InitializeTiny()
        {
            size = new Button
            {
                Text = "WORLD SIZE: " + worldSizeSettings[sizeSelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.12f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            difficulty = new Button
            {
                Text = "DIFFICULTY: " + difficultySettings[difficultySelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.24f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            mode = new Button
            {
                Text = "MODE: " + controlSettings[controlSelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.36f),
                Font = "fonts/quadfont",
                Size = 60,
                Color = XnaColors.WhiteSmoke
            };

            team = new Button
            {
                Text = "SELECT TEAM:",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
                Font = "fonts/quadfont",
                Size = 40,
                Color = XnaColors.WhiteSmoke,
            };

            start = new Button
            {
                Text = "PLAY!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen
            };

            back = new Button
            {
                Text = "<<",
                Position = IceCore.Resolution.Size.Part(0.1f, 0.1f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.WhiteSmoke
            };

            colorContainer = new ButtonSelectColorContainer();
            // Swatches sit padding apart around the horizontal center, and index i is shifted by i
            // minus Length/2 in integer division. For example, with five colors the shifts run
            // from -2 to 2, and at Scale 1 the swatches are 160 pixels apart.
            for (int i = 0; i < colors.Length; i++)
            {
                Color c = colors[i];
                float padding = 160 * IceCore.Resolution.Scale;
                float colorX = IceCore.Resolution.Width / 2 + padding * (i - (colors.Length / 2));
                Vector2 colorPos = new Vector2(colorX, IceCore.Resolution.Height * 0.63f);
                ButtonSelectColor color = new ButtonSelectColor()
                {
                    Container = colorContainer,
                    Color = c,
                    Position = colorPos,
                    Size = 80
                };
                colorContainer.AddColor(color);
            }
        }

        /// <summary>
        /// Tablet layout: smaller fonts than tiny mode, PLAY! slightly higher at 0.83, and swatches
        /// closer together (110 instead of 160 times Scale) at 0.6 of the height.
        /// </summary>
        private void InitializeTablet()
        {
            size = new Button
            {
                Text = "WORLD SIZE: " + worldSizeSettings[sizeSelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.12f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            difficulty = new Button
            {
                Text = "DIFFICULTY: " + difficultySettings[difficultySelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.24f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            mode = new Button
            {
                Text = "MODE: " + controlSettings[controlSelected].Key,
                Position = IceCore.Resolution.Size.Part(0.5f, 0.36f),
                Font = "fonts/quadfont",
                Size = 50,
                Color = XnaColors.WhiteSmoke
            };

            team = new Button
            {
                Text = "SELECT TEAM:",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.48f),
                Font = "fonts/quadfont",
                Size = 30,
                Color = XnaColors.WhiteSmoke,
            };

            start = new Button
            {
                Text = "PLAY!",
                Position = IceCore.Resolution.Size.Part(0.5f, 0.83f),
                Font = "fonts/quadfont",
                Size = 100,
                Color = XnaColors.YellowGreen
            };

            back = new Button
            {
                Text = "<<",
                Position = IceCore.Resolution.Size.Part(0.1f, 0.1f),
                Font = "fonts/quadfont",
                Size = 70,
                Color = XnaColors.WhiteSmoke
            };

            colorContainer = new ButtonSelectColorContainer();
            for (int i = 0; i < colors.Length; i++)
            {
                Color c = colors[i];
                float padding = 110 * IceCore.Resolution.Scale;
                float colorX = IceCore.Resolution.Width / 2 + padding * (i - (colors.Length / 2));
                Vector2 colorPos = new Vector2(colorX, IceCore.Resolution.Height * 0.6f);
                ButtonSelectColor color = new ButtonSelectColor()
                {
                    Container = colorContainer,
                    Color = c,
                    Position = colorPos,
                    Size = 60
                };
                colorContainer.AddColor(color);
            }
        }

        public override void Initialize()
        {
            if (IceCore.Resolution.TinyMode)
            {
                InitializeTiny();
            }
            else
            {
                InitializeTablet();
            }

            // A plain click on size always steps forward by one, and it goes through SizeClicked
            // so the premium check still applies.
            size.Clicked += () =>
            {
                SizeClicked(1);
            };

            size.SideClicked += SizeClicked;

            difficulty.Clicked += () =>
            {
                // % wraps forward: with four difficulties, index 3 plus 1 goes back to 0, which is
                // NORMAL.
                difficultySelected = (difficultySelected + 1) % difficultySettings.Count;
                difficulty.Text = "DIFFICULTY: " + difficultySettings[difficultySelected].Key;
            };

            difficulty.SideClicked += (side) =>
            {
                // The side click adds side instead of 1 and wraps with MyMathHelper.Mod rather
                // than %, because in C# (0 - 1) % 3 is -1, which is not a valid index.
                difficultySelected = MyMathHelper.Mod(difficultySelected + side, difficultySettings.Count);
                difficulty.Text = "DIFFICULTY: " + difficultySettings[difficultySelected].Key;
            };

            mode.Clicked += () =>
            {
                controlSelected = (controlSelected + 1) % controlSettings.Count;
                mode.Text = "MODE: " + controlSettings[controlSelected].Key;
            };

            mode.SideClicked += (side) =>
            {
                controlSelected = MyMathHelper.Mod(controlSelected + side, controlSettings.Count);
                mode.Text = "MODE: " + controlSettings[controlSelected].Key;
            };

            // The on-screen back arrow reuses OnBackKey, so it also returns to ScreenMain.
            back.Clicked += OnBackKey;
            start.Clicked += StartClicked;

            AddElement(size);
            AddElement(difficulty);
            AddElement(team);
            AddElement(start);
            AddElement(back);
            AddElement(mode);
            AddElement(colorContainer);

            RegisterButton(size);
            RegisterButton(difficulty);
            RegisterButton(mode);
            RegisterButton(colorContainer);
            RegisterButton(start);

            base.Initialize();
        }

        /// <summary>
        /// Without premium the selection stays unchanged and ScreenBuyPremium is pushed on top, so
        /// size only changes from NORMAL for premium players.
        /// </summary>
        private void SizeClicked(int side)
        {
            if (IceCore.IsPremium)
            {
                sizeSelected = MyMathHelper.Mod(sizeSelected + side, worldSizeSettings.Count);
                size.Text = "WORLD SIZE: " + worldSizeSettings[sizeSelected].Key;
            }
            else
            {
                IceCore.ScreenManager.PushScreen(new ScreenBuyPremium());
            }
        }

        void StartClicked()
        {
            // Reads colorContainer.Selected, so a color must already be selected when PLAY! is
            // pressed.
            IceGame game = new IceGame()
            {
                DifficultyMode = difficultySettings[difficultySelected].Value,
                WorldSize = worldSizeSettings[sizeSelected].Value,
                PlayerColor = colorContainer.Selected.Color,
                ControlMode = controlSettings[controlSelected].Value
            };

            // Passed to ScreenAd; once invoked, a tween waits 0.2 seconds and only then changes to
            // ScreenGame.
            System.Action adCallback = () =>
            {
                BlueTween.Tween t = IceCore.TweenManager.CreateTween();
                t.Wait(System.TimeSpan.FromSeconds(0.2f));
                t.Call(() =>
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenGame());
                });
                t.Start();
            };

            // Given to ScreenGameLoading as its Callback. With a connected controller it first
            // shows ScreenControllerOverview, whose own callback makes the same choice. Premium
            // players go straight to ScreenGame; everyone else gets ScreenAd with adCallback.
            System.Action gameLoadingCallback = () =>
            {
                if (IceCore.ControllerInput.HasConnectedController)
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenControllerOverview()
                    {
                        Callback = () =>
                        {
                            if (IceCore.IsPremium)
                            {
                                IceCore.ScreenManager.ChangeScreen(new ScreenGame());
                            }
                            else
                            {
                                IceCore.ScreenManager.ChangeScreen(new ScreenAd(adCallback));
                            }
                        }
                    });
                }
                else if (IceCore.IsPremium)
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenGame());
                }
                else
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenAd(adCallback));
                }
            };

            // Once help has been shown, PLAY! goes straight to the loading screen.
            if (IceCore.SaveManager.HelpShown)
            {
                IceCore.ScreenManager.ChangeScreen(new ScreenGameLoading()
                {
                    Game = game,
                    Callback = gameLoadingCallback
                });
            }
            else
            {
                // HelpShown is set and saved before the help screen opens, so later starts take
                // the branch above.
                IceCore.SaveManager.HelpShown = true;
                IceCore.SaveManager.Save();

                // Marks the game as a first play; the pause menu's exit reports this flag to
                // analytics.
                game.FirstPlay = true;

                System.Action screenHelpFinished = () =>
                {
                    IceCore.ScreenManager.ChangeScreen(new ScreenGameLoading()
                    {
                        Game = game,
                        Callback = gameLoadingCallback
                    });
                };

                // Finished leads into the same loading step as the other branch, using the same
                // game and callback.
                ScreenHelpData helpData = new ScreenHelpData()
                {
                    TeamColor = colorContainer.Selected.Color,
                    Back = null,
                    Finished = screenHelpFinished
                };

                Screen screenHelp;
                // Chooses the help variant by whether a controller is connected at the moment
                // PLAY! is pressed.
                if (IceCore.ControllerInput.HasConnectedController)
                {
                    screenHelp = new ScreenHelpController()
                    {
                        HelpData = helpData
                    };
                }
                else
                {
                    screenHelp = new ScreenHelpTouch()
                    {
                        HelpData = helpData
                    };
                }

                IceCore.ScreenManager.ChangeScreen(screenHelp);
            }
        }

        protected override void OnBackKey()
        {
            IceCore.ScreenManager.ChangeScreen(new ScreenMain());
            base.OnBackKey();
        }
    }
}
