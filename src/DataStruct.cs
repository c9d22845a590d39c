/*
 * Holds one hero record's index, type, rank, level, honor and rank timer as a struct nested in
 * DataStruct; Indata sets all six at once.
 */
using UnityEngine;
using System;

public class DataStruct : MonoBehaviour 
{
	public struct DbHero
	{
		private int _index;
		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}

		private int _type;
		public int Type
		{
			get { return _type; }
			set { _type = value; }
		}

		private int _rank;
		public int Rank
		{
			get { return _rank; }
			set { _rank = value; }
		}

		private int _level;
		public int Level
		{
			get { return _level; }
			set { _level = value; }
		}
		
		private int _honor;
		public int Honor
		{
			get { return _honor; }
			set { _honor = value; }
		}

		private float _rankTimer;
		public float RankTimer
		{
			get { return _rankTimer; }
			set { _rankTimer = value; }
		}


		/// <summary>
		/// DbHero is a value type, so calling this on a copy taken from a property or collection
		/// leaves the stored original unchanged.
		/// </summary>
		public void Indata(int index, int type, int rank, 
		                   int level, int honor, float rankTimer)
		{
			_index = index;
			_type = type;
			_rank = rank;
			_level = level;
			_honor = honor;
			_rankTimer = rankTimer;
		}
	};
}
