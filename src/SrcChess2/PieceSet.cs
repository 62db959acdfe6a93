namespace SrcChess2
{
	public static class PieceSet
	{
		/// <summary>In the order of the board's piece kinds, White's first.</summary>
		public enum ChessPieceE { None = -1, WhitePawn, WhiteKnight, WhiteBishop, WhiteRook, WhiteQueen, WhiteKing, BlackPawn, BlackKnight, BlackBishop, BlackRook, BlackQueen, BlackKing }

		public static ChessPieceE GetChessPieceFromPiece(ChessBoard.PieceE ePiece)
		{
			return (ChessPieceE)(((int)ePiece & 7) - 1 + (((ePiece & ChessBoard.PieceE.Black) != 0) ? 6 : 0));
		}
	}
}
