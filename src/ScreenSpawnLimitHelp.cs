/*
 * Help text shown on top of the settings screen. Its four text lines are Buttons used as labels,
 * and only OK is registered. Both OK and the back key pop this screen, which returns to the screen
 * that pushed it.
 */
using Ice;

public class ScreenSpawnLimitHelp : Screen
{
	private Button label;
	private Button line1;
	private Button line2;
	private Button line3;
	private Button ok;

	public ScreenSpawnLimitHelp()
	{
	}

	/// <summary>
	/// One layout serves every resolution mode, and unlike the other screens no Font is set, so
	/// each Button keeps its default.
	/// </summary>
	private void InitializeUniversal()
	{
		label = new Button
		{
			Text = "LIMIT SHIP SPAWNING",
			Position = IceCore.Resolution.Size.Part(0.5f, 0.15f),
			Size = 70,
			Color = XnaColors.WhiteSmoke,
		};
		line1 = new Button
		{
			Text = "INCREASES PERFORMANCE BY LIMITING THE NUMBER OF SHIPS",
			Position = IceCore.Resolution.Size.Part(0.5f, 0.4f),
			Size = 42,
			Color = XnaColors.WhiteSmoke,
		};
		line2 = new Button
		{
			Text = "BEING SPAWNED WHILE PRESERVING PROPORTIONS BETWEEN TEAMS.",
			Position = IceCore.Resolution.Size.Part(0.5f, 0.5f),
			Size = 42,
			Color = XnaColors.WhiteSmoke,
		};
		line3 = new Button
		{
			Text = "DISABLE IF YOUR DEVICE CAN HANDLE MORE SHIPS",
			Position = IceCore.Resolution.Size.Part(0.5f, 0.7f),
			Size = 42,
			Color = XnaColors.WhiteSmoke,
		};
		ok = new Button
		{
			Text = "OK",
			Position = IceCore.Resolution.Size.Part(0.5f, 0.85f),
			Size = 80,
			Color = XnaColors.YellowGreen,
		};
	}

	public override void Initialize()
	{
		InitializeUniversal();

		// OK reuses the back-key handler, so both close the screen the same way.
		ok.Clicked += OnBackKey;

		AddElement(label);
		AddElement(line1);
		AddElement(line2);
		AddElement(line3);
		AddElement(ok);
		RegisterButton(ok);

		// base
		base.Initialize();
	}

	protected override void OnBackKey()
	{
		IceCore.ScreenManager.PopScreen();
		base.OnBackKey();
	}
}
