/*
 * Builds a random world into IceCore.Game by running six steps in order. The steps reset the
 * world, create AI teams, place stations, chain tunnels, add nearby and forced tunnels, then give
 * each AI team a starting station. Generate restarts from the first step whenever a step returns
 * false. That happens only when placing stations or choosing team starts runs out of tries, so the
 * world is rebuilt rather than patched. Each tunnel runs from StationOut to StationIn and is added
 * to both end stations and to the game's list, which the counting helpers depend on.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ice {

public class GameGenerator {

	public GameGenerator () {
	}

	public void Generate() {

		var functions = new List<Func<bool>>();
		functions.Add(ClearAndInitialize);
		functions.Add(GenerateTeams);
		functions.Add(GenerateTowers);
		functions.Add(GenerateTunnelsFirstPass);
		functions.Add(GenerateTunnels);
		functions.Add(DistributeTeams);

		Debug.Log("Generating World");
		bool complete = false;
		// There is no cap on restarts; the loop ends only when all six steps succeed in one pass.
		while(!complete) {
			complete = true;
			for (int i = 0; i < functions.Count; ++i) {
				var func = functions[i];
				var functionComplete = func();
				if (!functionComplete) {
					complete = false;
					break;
				}
			}
		}

		Debug.Log("Finished Generating");
	}

	private bool ClearAndInitialize() {

		Debug.Log("ClearAndInitialize");
		var game = IceCore.Game;
		// Clearing everything is what makes a restart begin from nothing.
		game.Teams.Clear();
		game.TeamControllers.Clear();
		game.Stations.Clear();
		game.Ships.Clear();
		game.Tunnels.Clear();

		// The player's station at the origin is added first, so it is Stations[0], where the first
		// tunnel pass starts.
		game.Teams.Add(game.PlayerTeam);
		game.Stations.Add(new Station() {
			Position = Vector2.zero,
			Team = game.PlayerTeam
		});
		game.TeamControllers.Add(game.HumanTeamController);

		return true;
	}

	private bool DistributeTeams() {

		Debug.Log("DistributeTeams");
		var game = IceCore.Game;
		foreach (var team in game.Teams) {
			if (team == game.PlayerTeam)
				continue;

			// Each AI team draws random stations until one is unowned, has at least two outbound
			// tunnels and has no owned station at the other end of any tunnel; after 500 draws the
			// whole world is regenerated.
			int counter = 0;
			Station station = null;
			while (station == null) {
				counter += 1;
				if (counter > 500) {
					return false;
				}

				station = game.Stations[IceCore.Random.Next(game.Stations.Count)];
				if (station.Team != null || this.GetStationOutputCount(station) < 2) {
					station = null;
				}
				if (station != null) {
					foreach (var tunnel in station.Tunnels) {
						if (tunnel.StationOut.Team != null || tunnel.StationIn.Team != null) {
							station = null;
							break;
						}
					}
				}
			}
			station.Team = team;
		}

		// make all remaining stations neutral
		foreach (var station in game.Stations) {
			if (station.Team == null) {
				station.Team = game.GetNeutralTeam();
			}
		}

		return true;
	}

	private bool GenerateTunnelsFirstPass() {

		Debug.Log("GenerateTunnelsFirstPass");
		var game = IceCore.Game;

		// make sure all the stations have inputs
		bool outputOnly = false;
		// Starting from the player's station, each step links the current station to the nearest
		// one with no tunnels at all and moves on, building a chain through nearest neighbours.
		var station = game.Stations[0];
		while (!outputOnly) {
			var stations = this.SortClosestStations(station);
			bool stationFound = false;
			foreach (var s in stations) {
				if (this.GetStationOutputCount(s) == 0 && this.GetStationInputCount(s) == 0) {
					stationFound = true;
					var tunnel = new Tunnel() { StationOut = station, StationIn = s };
					tunnel.Initialize();
					station.Tunnels.Add(tunnel);
					s.Tunnels.Add(tunnel);
					game.Tunnels.Add(tunnel);
					station = s;
					break;
				}
			}
			// When no untouched station is left, the chain's last station links to the nearest
			// station with no input and the loop ends. Example with stations A, B, C: A→B and B→C,
			// then C→A, since A has only outputs, closing a ring.
			if (!stationFound && !outputOnly) {
				outputOnly = true;
				foreach (var s in stations) {
					if (this.GetStationInputCount(s) == 0) {
						stationFound = true;
						var tunnel = new Tunnel() { StationOut = station, StationIn = s };
						tunnel.Initialize();
						station.Tunnels.Add(tunnel);
						s.Tunnels.Add(tunnel);
						game.Tunnels.Add(tunnel);
						break;
					}
				}
			}
		}

		return true;
	}

	private bool GenerateTunnels() {

		Debug.Log("GenerateTunnels");
		var game = IceCore.Game;

		// Each station adds 2 or 3 outbound tunnels, since Next(2) gives 0 or 1. They go to the
		// nearest stations within 1500 units that it is not yet linked to in either direction.
		for (int i = 0; i < game.Stations.Count; ++i) {
			var currentStation = game.Stations[i];

			var stations = this.SortClosestStations(currentStation);
			var maxOut = IceCore.Random.Next(2) + 2;
			var maxDistance = 1500;
			foreach (var station in stations) {

				if (station == currentStation)
					continue;

				// check if this station has already been used
				if (this.IsConnectedTo(currentStation, station))
					continue;

				var v = currentStation.Position - station.Position;
				if (v.magnitude < maxDistance) {
					var tunnel = new Tunnel() { StationOut = currentStation, StationIn = station };
					tunnel.Initialize();
					currentStation.Tunnels.Add(tunnel);
					station.Tunnels.Add(tunnel);
					game.Tunnels.Add(tunnel);

					maxOut -= 1;
					if (maxOut <= 0)
						break;
				}
			}
		}

		// Counts are taken once per station, then topped up from the nearest unlinked stations:
		// inbound until two, outbound until one.
		foreach (var currentStation in game.Stations) {
			var inCount = 0;
			var outCount = 0;
			foreach (var tunnel in currentStation.Tunnels) {
				if (tunnel.StationIn == currentStation) {
					inCount += 1;
				} else if (tunnel.StationOut == currentStation) {
					outCount += 1;
				}
			}
			// force 2 inbound tunnels so every station is connected
			var stations = this.SortClosestStations(currentStation);
			while (inCount < 2) {
				foreach (var station in stations) {

					// check if this station has already been used
					if (this.IsConnectedTo(currentStation, station))
						continue;

					var tunnel = new Tunnel() { StationOut = station, StationIn = currentStation };
					tunnel.Initialize();
					currentStation.Tunnels.Add(tunnel);
					station.Tunnels.Add(tunnel);
					game.Tunnels.Add(tunnel);
					inCount += 1;


					break;
				}
			}


			while (outCount < 1) {
				foreach (var station in stations) {

					// check if this station has already been used
					if (this.IsConnectedTo(currentStation, station))
						continue;

					var tunnel = new Tunnel() { StationOut = currentStation, StationIn = station };
					tunnel.Initialize();
					currentStation.Tunnels.Add(tunnel);
					station.Tunnels.Add(tunnel);
					game.Tunnels.Add(tunnel);
					outCount += 1;

					break;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Direction is ignored, so no pair of stations gets a second tunnel either way.
	/// </summary>
	private bool IsConnectedTo(Station source, Station station) {
		foreach (var tunnel in source.Tunnels) {
			if (tunnel.StationOut == station) 
				return true;
			if (tunnel.StationIn == station)
				return true;
		}
		return false;
	}

	private int GetStationInputCount(Station station) {
		var inCount = 0;
		foreach (var tunnel in station.Tunnels) {
			if (tunnel.StationIn == station) {
				inCount += 1;
			}
		}
		return inCount;
	}

	private int GetStationOutputCount(Station station) {
		var outCount = 0;
		foreach (var tunnel in station.Tunnels) {
			if (tunnel.StationOut == station) {
				outCount += 1;
			}
		}
		return outCount;
	}

	/// <summary>
	/// Squared distance gives the same order as distance without a square root; the station itself
	/// is excluded.
	/// </summary>
	private List<Station> SortClosestStations(Station station) {
		return IceCore.Game.Stations
			.Where(o => o != station)
			.OrderBy(o => (o.Position - station.Position).sqrMagnitude)
			.ToList();
	}

	private bool GenerateTowers() {

		Debug.Log("GenerateTowers");
		var game = IceCore.Game;

		// Candidates are drawn in a square of ±WorldRadius on both axes. One is kept when its
		// 300-radius sphere meets the world sphere and does not meet the 500-radius sphere of any
		// existing station. 300 failed draws for any one station make the step fail.
		var maxDistance = new Vector2(game.WorldRadius, game.WorldRadius);
		// The station count depends on WorldSize, read from the Balance table.
		var stationCount = Balance.StationCount[game.WorldSize];
		for (int i = 0; i < stationCount; ++i)  {
			var randomPosition = Vector2.zero;
			var found = false;

			int counter = 0;
			while(!found) {
				counter += 1;
				if (counter > 300) {
					return false;
				}

				randomPosition = IceCore.Random.NextVector2(-maxDistance, maxDistance);
				var boundingSphere = new BoundingSphere(new Vector3(randomPosition.x, randomPosition.y, 0), 300);
				// make sure randomPosition is within the game's bounding sphere
				if (game.WorldBoundingSphere.Intersects(boundingSphere)) {

					found = true;

					foreach (var station in game.Stations) {
						var stationSphere = new BoundingSphere(new Vector3(station.Position.x, station.Position.y, 0), 500);
						if (stationSphere.Intersects(boundingSphere)) {
							found = false;
							break;
						}
					}
				}
			}

			game.Stations.Add(new Station() {
				Position = randomPosition
			});
		}

		return true;
	}

	private bool GenerateTeams() {

		Debug.Log("GenerateTeams");

		// Sorting by a random key shuffles the colors. They are then used in turn, skipping the
		// player's color, until the Balance team count for the world size is reached.
		var teamColorsList = new List<Color>(Balance.TeamColors);
		var sortedColors = teamColorsList.OrderBy(a => IceCore.Random.Next()).ToList();

		var teamCount = 0;
		var colorIndex = 0;
		while (teamCount < Balance.TeamCount[IceCore.Game.WorldSize]) {
			var color = sortedColors[colorIndex];
			colorIndex += 1;
			if (IceCore.Game.PlayerColor != color) { // don't use the player color
				int upgradesAvailabe = 0;
				// Pro difficulty gives each AI team 3 upgrades, otherwise 0.
				if (IceCore.Game.DifficultyMode == DifficultyMode.Pro) {
					upgradesAvailabe = 3;
				}

				teamCount += 1;
				var team = new Team() {
					Color = color,
					UpgradesAvailabe = upgradesAvailabe
				};

				TeamController controller;
				// Simple control mode gets the basic AI; any other mode gets the advanced one.
				if (IceCore.Game.ControlMode == ControlMode.Simple) {
					controller = new TeamControllerAI();
				} else {
					controller = new TeamControllerAIAdvanced();
				}

				// Team and controller point at each other, and both are registered with the game.
				controller.Team = team;
				team.Controller = controller;
				IceCore.Game.TeamControllers.Add(controller);
				IceCore.Game.Teams.Add(team);
			}
		}

		return true;
	}

}

}
