/*
 * Data for a puzzle read from JSON, with words given its own converter, and a ToString that prints
 * every field except createdByUserId in bracketed name='value' form.
 */
using System.Collections.Generic;
using System.Linq;
using TorroVel;
using Newtonsoft.Json;

namespace Spitfire {
  public class Puzzle {
    public Puzzle() {}

    public long createdByUserId { get; set; }

    public string lang { get; set; }

    public string puzzleId { get; set; }

    public string board { get; set; }

    [JsonConverter(typeof(SingleOrArrayConverter<string>))]
    public List<string> words { get; set; }

    public string size { get; set; }

    public string name { get; set; }

    public string creator { get; set; }

    public string created { get; set; }
    public override string ToString() {
      // created and words are dereferenced directly, so both must be non-null here.
      return "[puzzleId='" + puzzleId + "' name='" + name + "' creator='" +
             creator + "' created='" + created.ToString() + "' lang='" + lang +
             "' size='" + size + "' board='" + board + "' words='" +
             string.Join(",", words.ToArray()) + "']";
    }
  }

}
