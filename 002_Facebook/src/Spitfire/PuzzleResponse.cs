/*
 * Two response types, for creating and for getting a puzzle, each adding one Puzzle to
 * GeniusResponse.
 */
namespace Spitfire {

  public class CreatePuzzleResponse : GeniusResponse {
    public CreatePuzzleResponse() {}
    public Puzzle puzzle { get; set; }
  }

  public class GetPuzzleResponse : GeniusResponse {
    public GetPuzzleResponse() {}
    public Puzzle puzzle { get; set; }
  }

}
