/*
 * JSON data shapes for a daily boards response: the language and day, the boards with their words,
 * and two integer lists. Each list property carries its own Newtonsoft JsonConverter attribute.
 */
using System.Collections.Generic;
using TorroVel;
using Newtonsoft.Json;


namespace Spitfire {
	public class DailyBoardsResponse : GeniusResponse
	{
		public DailyBoardsResponse() {}

		public string language { get; set; }

		public int day { get; set; }
		
		[Newtonsoft.Json.JsonConverter(typeof(DailyBoardSingleOrArrayConverter))]
		public List<DailyBoard> boards { get; set; }

		[Newtonsoft.Json.JsonConverter(typeof(IntegerSingleOrArrayConverter))]
		public List<int> hintsGivenByStamps { get; set; }

		[Newtonsoft.Json.JsonConverter(typeof(IntegerSingleOrArrayConverter))]
		public List<int> stampsGivenByLevel { get; set; }

	}

	public class DailyBoard
	{
		public DailyBoard() {}
		public string board	{ get; set; }
		[JsonConverter(typeof(SingleOrArrayConverter<string>))]
		public List<string> words { get; set; }
	}
}
