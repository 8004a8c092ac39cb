/*
 * Links two stations as a directed tunnel and forwards its lifecycle calls to its own renderer.
 * Saving writes the station IDs. Loading is split: LoadSave restores the ID, and LoadSaveLate
 * looks both stations up in provider.Stations, so those IDs must be present there.
 */
using UnityEngine;

namespace Ice
{
	public class Tunnel
	{
		public int ID = IceCore.Game.NextID();

		public Station StationOut;
		public Station StationIn;

		TunnelRenderer renderer;

		public Tunnel()
		{
			renderer = new TunnelRenderer(this);
		}

		public TunnelSave MakeTunnelSave()
		{
			TunnelSave save = new TunnelSave();
			save.ID = ID;
			save.StationAID = StationOut.ID;
			save.StationBID = StationIn.ID;
			return save;
		}

		public void LoadSave(TunnelSave save)
		{
			ID = save.ID;
		}

		public void LoadSaveLate(TunnelSave save, GameSaveProvider provider)
		{
			StationOut = provider.Stations[save.StationAID];
			StationIn = provider.Stations[save.StationBID];
		}

		public void Initialize() { renderer.Initialize(); }
		public void LateInitialize() { renderer.LateInitialize(); }
		public void Update(float dt) { renderer.Update(dt); }
		public void Draw() { renderer.Draw(); }
	}
}
