using System.Collections.Generic;

namespace SrcChess2
{
	/// <summary>
	/// The moves of a game. PositionInList is the last move played, -1 before the first; the
	/// moves after it are the undone ones that RedoMove plays again.
	/// </summary>
	public sealed class MovePosStack
	{
		List<ChessBoard.MovePosS> m_arrMovePos = new List<ChessBoard.MovePosS>();

		public int PositionInList { get; set; } = -1;

		public int Count => m_arrMovePos.Count;

		public ChessBoard.MovePosS this[int iIndex] => m_arrMovePos[iIndex];

		public ChessBoard.MovePosS CurrentMove => m_arrMovePos[PositionInList];

		public void Add(ChessBoard.MovePosS move)
		{
			m_arrMovePos.RemoveRange(PositionInList + 1, m_arrMovePos.Count - PositionInList - 1);
			m_arrMovePos.Add(move);
			PositionInList++;
		}

		public MovePosStack Clone()
		{
			return new MovePosStack { m_arrMovePos = new List<ChessBoard.MovePosS>(m_arrMovePos), PositionInList = PositionInList };
		}
	}
}
