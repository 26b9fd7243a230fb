/*
 * Holds per-player scores for a target game and keeps today's distinct totals across sessions.
 * Score has four Player slots, each with five rows of three values, plus a snapshot copy.
 * SetTargetScore takes that snapshot and then writes row sums and totals into UI Text fields.
 * Today's totals are stored in PlayerPrefs as "date,score" pairs joined by semicolons: Awake loads
 * them, AddTodayScore drops earlier dates and appends a new total, and SaveTodayScore writes them
 * back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;


public class TargetGameManager : MonoBehaviour
{
	/// <summary>
	/// Created by LoadTodayScore in Awake, and AddTodayScore and SaveTodayScore read it, so both
	/// need Awake to have run.
	/// </summary>
	List<TodayScore> listTodayScore;
	/// <summary>
	/// This is a set, so equal totals from several rounds appear only once in todayScore.
	/// </summary>
	HashSet<int> todayHashScore = new HashSet<int> ();
	public List<int> todayScore;
	public Score targetScore;
	public List<float> game_lie = new List<float> ();

	[Serializable]
	public class TodayScore
	{
		public string date;
		public int score;
	}


	public struct Player
	{
		public bool bPlay;//player 플레이 여부
		public int attempt;
		/// <summary>
		/// Player is a struct, but this list is a reference, so copies of one Player share the same
		/// rows.
		/// </summary>
		public List<int[]> score;

		public Player (int attempt)
		{
			this.attempt = attempt;
			bPlay = false;
			// Every field is assigned before InitScore runs, as a struct constructor must before
			// it calls its own methods.
			score = new List<int[]> ();

			for (int i = 0; i < 5; i++) {
				score.Add (new int[3]);
			}
			InitScore ();
		}

		public void InitScore ()
		{
			for (int i = 0; i < score.Count; i++) {
				for (int j = 0; j < 3; j++) {
					score [i] [j] = 0;
				}
			}
		}

		public void SetPlayer (bool bPlay, int attempt)
		{
			this.bPlay = bPlay;
			this.attempt = attempt;
			InitScore ();
		}
	}

	public struct Score
	{
		/// <summary>
		/// SetPlayer marks only the first playerCount of these four slots as playing.
		/// </summary>
		public Player[] players;
		public Player[] playersBefore; //이전 시도기록 점수

		public int attempt;
		public int attemptBefore;
		public int playerCount;
		private int nowPlayer;


		public Score (int attempt)
		{
			this.attempt = attempt;
			attemptBefore = attempt;
			playerCount = 1;
			nowPlayer = 0;

			players = new Player[4] {
				new Player (attempt),
				new Player (attempt),
				new Player (attempt),
				new Player (attempt)
			};
			playersBefore = new Player[4] {
				new Player (attempt),
				new Player (attempt),
				new Player (attempt),
				new Player (attempt)
			};
		}    
		//각 플레이어의 시도 횟수 설정
		public void SetAttempt (int attempt)
		{
			attemptBefore = this.attempt = attempt;
			SetPlayer ();
		}

		//플레이어 수 설정
		public void SetPlayerCount (int count)
		{
			playerCount = count;
			SetPlayer ();
		}

		//이전 플레이 점수 설정
		public void SetBeforePlayers ()
		{
			// Copies values element by element into playersBefore's own arrays, so later edits to
			// players leave the snapshot unchanged.
			attemptBefore = attempt;
			for (int i = 0; i < players.Length; i++) {
				playersBefore [i].bPlay = players [i].bPlay;
				for (int j = 0; j < players [i].score.Count; j++) {
					for (int k = 0; k < 3; k++) {
						playersBefore [i].score [j] [k] = players [i].score [j] [k];
					}
				}
			}
		}

		//설정되어있는 플레이어 수로 players배열의 플레이 여부 초기화
		private void SetPlayer ()
		{
			// For example, playerCount 2 marks slots 0 and 1 as playing and 2 and 3 as not. Every
			// slot's rows are zeroed, so changing the count or the attempt discards current
			// scores.
			for (int i = 0; i < players.Length; i++) {
				if (i < playerCount) {
					players [i].SetPlayer (true, attempt);
				} else {
					players [i].SetPlayer (false, attempt);
				}
			}
		}
	}

	void LoadTodayScore ()
	{
		string score_list = PlayerPrefs.GetString ("target_today_score", string.Empty);
		if (score_list == string.Empty) {
			listTodayScore = new List<TodayScore> ();
		} else {

			listTodayScore = new List<TodayScore> ();
			foreach (string entry in score_list.Split (';')) {
				string[] fields = entry.Split (',');
				int savedDate;
				int savedScore;
				// Entries that lack exactly two integer fields are skipped rather than failing the
				// load.
				if (fields.Length == 2 && int.TryParse (fields [0], out savedDate) && int.TryParse (fields [1], out savedScore)) {
					TodayScore saved = new TodayScore ();
					saved.date = fields [0];
					saved.score = savedScore;
					listTodayScore.Add (saved);
				}
			}

			TodayScore score;
			string dateToday = System.DateTime.Now.ToString ("yyyyMMdd");
	
			// The scan restarts after each removal because RemoveAt shifts later items. yyyyMMdd
			// dates compare correctly as integers. Scores re-added on a restart are absorbed by
			// the set.
			while (true) {
				bool bBreak = true;
				for (int i = 0; i < listTodayScore.Count; i++) {
					score = listTodayScore [i];
					if (int.Parse (score.date) < int.Parse (dateToday)) {
						listTodayScore.RemoveAt (i);
						bBreak = false;
						break;
					}
					todayHashScore.Add (score.score);
				}

				if (bBreak) {
					break;
				}
			}
		}
	}

	public void SaveTodayScore ()
	{
		// Writes the same pairs LoadTodayScore parses; an empty list saves as an empty string.
		string score_list = string.Join (";", listTodayScore.Select (s => s.date + "," + s.score).ToArray ());

		PlayerPrefs.SetString ("target_today_score", score_list);
	}

	public void AddTodayScore (List<int[]> scores)
	{
		// Rebuilt from the pruned list, so a session that runs past midnight drops the previous
		// day's totals.
		todayHashScore.Clear ();


		TodayScore score;

		string dateToday = System.DateTime.Now.ToString ("yyyyMMdd");
		while (true) {
			bool bBreak = true;
			for (int i = 0; i < listTodayScore.Count; i++) {
				score = listTodayScore [i];
				if (int.Parse (score.date) < int.Parse (dateToday)) {
					listTodayScore.RemoveAt (i);
					bBreak = false;
					break;
				}
				todayHashScore.Add (score.score);
			}

			if (bBreak) {
				break;
			}
		}

		int iScore = 0;
		// Sums every value of every row; for example, rows [1,2,0] and [3,0,0] give 6. A zero
		// total is not recorded.
		for (int i = 0; i < scores.Count; i++) {
			for (int j = 0; j < scores [i].Length; j++) {
				iScore += scores [i] [j];
			}
		}

		if (iScore != 0) {
			score = new TodayScore ();
			score.date = dateToday;
			score.score = iScore;
			listTodayScore.Add (score);
			todayHashScore.Add (iScore);
		}

		// Distinct totals, highest first. Nothing is persisted here; SaveTodayScore does that.
		todayScore = todayHashScore.ToList ();
		todayScore.Sort ();
		todayScore.Reverse ();
	}


	void Awake ()
	{
		targetScore = new Score (1);
		LoadTodayScore ();
	}

	public void SetTargetScore (List<Text[]> textScore)
	{
		targetScore.SetBeforePlayers ();
		for (int i = 0; i < targetScore.playersBefore.Length; i++) {
			int total = 0;
			for (int j = 0; j < targetScore.playersBefore [i].score.Count; j++) {

				if (targetScore.playersBefore [i].bPlay) {
					int holePoint = 0;
					// Only the first attempt values of each row are summed; for example, attempt 2
					// with row [4,1,9] shows 5. An attempt above 3 would index past the row.
					for (int k = 0; k < targetScore.attempt; k++) {
						holePoint += targetScore.playersBefore [i].score [j] [k];
					}
					textScore [i] [j].text = string.Format ("{0}", holePoint);


					total += holePoint;
				} else {
					textScore [i] [j].text = string.Empty;
				}
			}

			if (targetScore.playersBefore [i].bPlay) {
				// The total goes in the slot after the five rows, so each Text array needs six
				// entries and textScore needs four arrays.
				textScore [i] [targetScore.playersBefore [i].score.Count].text = string.Format ("{0}", total);
			} else {
				textScore [i] [targetScore.playersBefore [i].score.Count].text = string.Empty;
			}
		}
	}

	public void SetAttempt (int attempt)
	{
		targetScore.SetAttempt (attempt);
	}

	public void SetPlayerCount (int count)
	{
		targetScore.SetPlayerCount (count);
	}
}
