namespace SrcChess2
{
	/// <summary>
	/// Scores a board from White's side: the material, plus the mobility delta (White's move count
	/// less Black's).
	/// </summary>
	public sealed class BoardEvaluationTest
	{
		static readonly int[] s_piPiecePoint = { 0, 100, 300, 325, 500, 900, 0 };

		public int Points(ChessBoard.PieceE[] peBoard, int iMoveCountDelta)
		{
			int iPoints = iMoveCountDelta;
			foreach (ChessBoard.PieceE ePiece in peBoard)
			{
				int iPoint = s_piPiecePoint[(int)ePiece & 7];
				iPoints += ((ePiece & ChessBoard.PieceE.Black) != 0) ? -iPoint : iPoint;
			}
			return iPoints;
		}
	}
}
