namespace SrcChess2
{
	public static class PieceSetStandard
	{
		/// <summary>
		/// The figure's name, "kWhitePawn" to "kBlackKing".
		/// </summary>
		public static string NameFromChessPiece(PieceSet.ChessPieceE eChessPiece)
		{
			return "k" + eChessPiece;
		}
	}
}
