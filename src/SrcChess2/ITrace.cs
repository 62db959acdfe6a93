namespace SrcChess2
{
	/// <summary>
	/// Receives each better move that a search finds, with its depth and score.
	/// </summary>
	public interface ITrace
	{
		void TraceSearch(int iDepth, ChessBoard.PlayerColorE ePlayerColor, ChessBoard.MovePosS move, int iPts);
	}
}
