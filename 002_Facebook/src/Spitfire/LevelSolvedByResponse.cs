/*
 * Response data for a pack in one language: a status string and a levelSolvedBy integer list read
 * through its own converter.
 */
using System.Collections.Generic;


namespace Spitfire
{
	public class LevelSolvedByResponse : TorroVel.Response
	{
		public LevelSolvedByResponse() {}

		public string status { get; set; }

		public string language { get; set; }

		public int pack { get; set; }

		[Newtonsoft.Json.JsonConverter(typeof(IntegerSingleOrArrayConverter))]
		public List<int> levelSolvedBy { get; set; }

	}
}
