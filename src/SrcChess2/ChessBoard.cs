using System;
using System.Collections.Generic;
using System.IO;

namespace SrcChess2
{
	/// <summary>
	/// The board and the rules. Square index iPos: rank iPos / 8 from White's side, and iPos % 8
	/// runs from the h file to the a file, so 0 is h1, 3 is e1, 7 is a1 and 63 is a8.
	/// </summary>
	public sealed class ChessBoard
	{
		public enum PlayerColorE { White = 0, Black = 1 }

		/// <summary>
		/// The kind in the low three bits, Black as a flag: a white piece has no colour bit.
		/// </summary>
		public enum PieceE : byte { None = 0, Pawn = 1, Knight = 2, Bishop = 3, Rook = 4, Queen = 5, King = 6, Black = 8 }

		public enum MoveResultE { NoRepeat, Check, Mate, TieNoMove, ThreeFoldRepeat }

		public enum RepeatResultE { Ok, ThreeFoldRepeat }

		public enum MoveTypeE : byte { Normal, Castle, EnPassant, PawnPromotion }

		public struct MovePosS
		{
			public byte StartPos;
			public byte EndPos;
			public MoveTypeE Type;
			/// <summary>The piece the move takes, None when it takes none.</summary>
			public PieceE OriginalPiece;
		}

		public struct PosInfoS { }

		public static PosInfoS s_posInfoNull = new PosInfoS();

		/// <summary>(column, row) steps of the knight and of the king; the king's are also the sliding directions.</summary>
		static readonly int[] s_piKnightDir = { -2, -1, -2, 1, -1, -2, -1, 2, 1, -2, 1, 2, 2, -1, 2, 1 };
		static readonly int[] s_piKingDir = { -1, -1, -1, 0, -1, 1, 0, -1, 0, 1, 1, -1, 1, 0, 1, 1 };
		static readonly PieceE[] s_peStartRow = { PieceE.Rook, PieceE.Knight, PieceE.Bishop, PieceE.King, PieceE.Queen, PieceE.Bishop, PieceE.Knight, PieceE.Rook };

		PieceE[] m_pBoard = new PieceE[64];
		/// <summary>Castling rights: 1 White king side, 2 White queen side, 4 Black king side, 8 Black queen side.</summary>
		int m_iCastleFlags;
		/// <summary>The square a pawn may take on en passant, -1 when there is none.</summary>
		int m_iEnPassant;
		long m_i64ZobristKey;
		/// <summary>The key of each position played, the current one last; a position's side to move is its index's parity.</summary>
		List<long> m_arrHistory = new List<long>();
		/// <summary>Castling rights and en passant square before each move, for UndoMoveNoLog.</summary>
		List<int> m_arrState = new List<int>();

		public ChessBoard()
		{
			ResetBoard();
		}

		public PieceE this[int iPos] => m_pBoard[iPos];

		public PlayerColorE NextMoveColor { get; private set; }

		public MovePosStack MovePosStack { get; private set; }

		public void ResetBoard()
		{
			for (int iCol = 0; iCol < 8; iCol++)
			{
				m_pBoard[iCol] = s_peStartRow[iCol];
				m_pBoard[8 + iCol] = PieceE.Pawn;
				for (int iRow = 2; iRow < 6; iRow++)
					m_pBoard[iRow * 8 + iCol] = PieceE.None;
				m_pBoard[48 + iCol] = PieceE.Pawn | PieceE.Black;
				m_pBoard[56 + iCol] = s_peStartRow[iCol] | PieceE.Black;
			}
			m_iCastleFlags = 15;
			m_iEnPassant = -1;
			NextMoveColor = PlayerColorE.White;
			m_i64ZobristKey = ZobristKey.ComputeBoardZobristKey(m_pBoard);
			m_arrHistory = new List<long> { m_i64ZobristKey };
			m_arrState = new List<int>();
			MovePosStack = new MovePosStack();
		}

		static int Pos(int iCol, int iRow)
		{
			return (iCol < 0 || iCol > 7 || iRow < 0 || iRow > 7) ? -1 : iRow * 8 + iCol;
		}

		PieceE At(int iCol, int iRow)
		{
			int iPos = Pos(iCol, iRow);
			return iPos < 0 ? PieceE.None : m_pBoard[iPos];
		}

		static PieceE ColorFlag(PlayerColorE ePlayerColor)
		{
			return ePlayerColor == PlayerColorE.Black ? PieceE.Black : PieceE.None;
		}

		static PlayerColorE Other(PlayerColorE ePlayerColor)
		{
			return ePlayerColor == PlayerColorE.White ? PlayerColorE.Black : PlayerColorE.White;
		}

		/// <summary>
		/// The castling rights that a move from or to iPos takes away: the king's and the rooks'
		/// home squares.
		/// </summary>
		static int CastleMask(int iPos)
		{
			switch (iPos)
			{
				case 0: return 1;
				case 3: return 3;
				case 7: return 2;
				case 56: return 4;
				case 59: return 12;
				case 63: return 8;
				default: return 0;
			}
		}

		bool IsAttacked(int iPos, PlayerColorE eByColor)
		{
			PieceE eColor = ColorFlag(eByColor);
			int iCol = iPos % 8, iRow = iPos / 8;
			for (int i = 0; i < 16; i += 2)
			{
				if (At(iCol + s_piKnightDir[i], iRow + s_piKnightDir[i + 1]) == (PieceE.Knight | eColor))
					return true;
				int iDCol = s_piKingDir[i], iDRow = s_piKingDir[i + 1];
				PieceE eSlider = (iDCol != 0 && iDRow != 0) ? PieceE.Bishop : PieceE.Rook;
				for (int iStep = 1; ; iStep++)
				{
					int iTo = Pos(iCol + iDCol * iStep, iRow + iDRow * iStep);
					if (iTo < 0)
						break;
					PieceE ePiece = m_pBoard[iTo];
					if (ePiece == PieceE.None)
						continue;
					if (ePiece == (eSlider | eColor) || ePiece == (PieceE.Queen | eColor) || (iStep == 1 && ePiece == (PieceE.King | eColor)))
						return true;
					break;
				}
			}
			// a pawn attacks from the row behind the square, seen from its side
			int iPawnRow = iRow + (eByColor == PlayerColorE.White ? -1 : 1);
			return At(iCol - 1, iPawnRow) == (PieceE.Pawn | eColor) || At(iCol + 1, iPawnRow) == (PieceE.Pawn | eColor);
		}

		public bool IsCheck(PlayerColorE ePlayerColor)
		{
			int iKingPos = Array.IndexOf(m_pBoard, PieceE.King | ColorFlag(ePlayerColor));
			return iKingPos >= 0 && IsAttacked(iKingPos, Other(ePlayerColor));
		}

		/// <summary>
		/// False when neither side has more than a lone king, or a king with one bishop or knight.
		/// </summary>
		public bool IsEnoughPieceForCheckMate()
		{
			int iWhiteMinor = 0, iBlackMinor = 0;
			foreach (PieceE ePiece in m_pBoard)
			{
				switch ((PieceE)((int)ePiece & 7))
				{
					case PieceE.Pawn:
					case PieceE.Rook:
					case PieceE.Queen:
						return true;
					case PieceE.Knight:
					case PieceE.Bishop:
						if ((ePiece & PieceE.Black) != 0)
							iBlackMinor++;
						else
							iWhiteMinor++;
						break;
				}
			}
			return iWhiteMinor > 1 || iBlackMinor > 1;
		}

		/// <summary>
		/// Adds the move if it leaves its own king out of check.
		/// </summary>
		void AddMove(List<MovePosS> moveList, int iStartPos, int iEndPos, MoveTypeE eType)
		{
			var move = new MovePosS { StartPos = (byte)iStartPos, EndPos = (byte)iEndPos, Type = eType, OriginalPiece = m_pBoard[iEndPos] };
			if (eType == MoveTypeE.EnPassant)
				move.OriginalPiece = m_pBoard[iStartPos / 8 * 8 + iEndPos % 8];
			PlayerColorE ePlayerColor = (m_pBoard[iStartPos] & PieceE.Black) != 0 ? PlayerColorE.Black : PlayerColorE.White;
			MakeMove(move);
			bool bCheck = IsCheck(ePlayerColor);
			UnmakeMove(move);
			if (!bCheck)
				moveList.Add(move);
		}

		public List<MovePosS> EnumMoveList(PlayerColorE ePlayerColor)
		{
			var moveList = new List<MovePosS>();
			PieceE eColor = ColorFlag(ePlayerColor);
			for (int iPos = 0; iPos < 64; iPos++)
			{
				PieceE ePiece = m_pBoard[iPos];
				if (ePiece == PieceE.None || (ePiece & PieceE.Black) != eColor)
					continue;
				int iCol = iPos % 8, iRow = iPos / 8;
				PieceE eKind = (PieceE)((int)ePiece & 7);
				if (eKind == PieceE.Pawn)
				{
					int iDir = eColor == PieceE.None ? 1 : -1;
					int iLastRow = eColor == PieceE.None ? 7 : 0;
					int iTo = Pos(iCol, iRow + iDir);
					MoveTypeE eType = (iRow + iDir == iLastRow) ? MoveTypeE.PawnPromotion : MoveTypeE.Normal;
					if (m_pBoard[iTo] == PieceE.None)
					{
						AddMove(moveList, iPos, iTo, eType);
						if (iRow == iLastRow - 6 * iDir && m_pBoard[iTo + 8 * iDir] == PieceE.None)
							AddMove(moveList, iPos, iTo + 8 * iDir, MoveTypeE.Normal);
					}
					for (int iSide = -1; iSide <= 1; iSide += 2)
					{
						iTo = Pos(iCol + iSide, iRow + iDir);
						if (iTo < 0)
							continue;
						if (m_pBoard[iTo] != PieceE.None && (m_pBoard[iTo] & PieceE.Black) != eColor)
							AddMove(moveList, iPos, iTo, eType);
						else if (iTo == m_iEnPassant && ePlayerColor == NextMoveColor)
							AddMove(moveList, iPos, iTo, MoveTypeE.EnPassant);
					}
					continue;
				}
				for (int i = 0; i < 16; i += 2)
				{
					int iDCol = s_piKingDir[i], iDRow = s_piKingDir[i + 1];
					bool bDiagonal = iDCol != 0 && iDRow != 0;
					if (eKind == PieceE.Knight)
					{
						iDCol = s_piKnightDir[i];
						iDRow = s_piKnightDir[i + 1];
					}
					else if ((eKind == PieceE.Bishop && !bDiagonal) || (eKind == PieceE.Rook && bDiagonal))
						continue;
					bool bSlide = eKind != PieceE.Knight && eKind != PieceE.King;
					for (int iStep = 1; iStep == 1 || bSlide; iStep++)
					{
						int iTo = Pos(iCol + iDCol * iStep, iRow + iDRow * iStep);
						if (iTo < 0 || (m_pBoard[iTo] != PieceE.None && (m_pBoard[iTo] & PieceE.Black) == eColor))
							break;
						AddMove(moveList, iPos, iTo, MoveTypeE.Normal);
						if (m_pBoard[iTo] != PieceE.None)
							break;
					}
				}
				if (eKind == PieceE.King && iPos % 56 == 3 && !IsCheck(ePlayerColor))
				{
					// the king may not cross an attacked square; the square it lands on is tested by AddMove
					PlayerColorE eOther = Other(ePlayerColor);
					int iBase = iPos - 3;
					if ((m_iCastleFlags & (eColor == PieceE.None ? 1 : 4)) != 0 && m_pBoard[iBase + 1] == PieceE.None && m_pBoard[iBase + 2] == PieceE.None &&
						!IsAttacked(iBase + 2, eOther))
						AddMove(moveList, iPos, iBase + 1, MoveTypeE.Castle);
					if ((m_iCastleFlags & (eColor == PieceE.None ? 2 : 8)) != 0 && m_pBoard[iBase + 4] == PieceE.None && m_pBoard[iBase + 5] == PieceE.None &&
						m_pBoard[iBase + 6] == PieceE.None && !IsAttacked(iBase + 4, eOther))
						AddMove(moveList, iPos, iBase + 5, MoveTypeE.Castle);
				}
			}
			return moveList;
		}

		void SetPiece(int iPos, PieceE ePiece)
		{
			m_i64ZobristKey = ZobristKey.UpdateZobristKey(m_i64ZobristKey, iPos, m_pBoard[iPos], ePiece);
			m_pBoard[iPos] = ePiece;
		}

		/// <summary>
		/// The rook's squares of a castling move: from the corner to beside the king.
		/// </summary>
		static void CastleRook(MovePosS move, out int iRookFrom, out int iRookTo)
		{
			int iBase = move.StartPos - 3;
			bool bKingSide = move.EndPos == iBase + 1;
			iRookFrom = bKingSide ? iBase : iBase + 7;
			iRookTo = bKingSide ? iBase + 2 : iBase + 4;
		}

		void MakeMove(MovePosS move)
		{
			PieceE ePiece = m_pBoard[move.StartPos];
			SetPiece(move.StartPos, PieceE.None);
			switch (move.Type)
			{
				case MoveTypeE.PawnPromotion:
					ePiece = PieceE.Queen | (ePiece & PieceE.Black);
					break;
				case MoveTypeE.EnPassant:
					SetPiece(move.StartPos / 8 * 8 + move.EndPos % 8, PieceE.None);
					break;
				case MoveTypeE.Castle:
					CastleRook(move, out int iRookFrom, out int iRookTo);
					SetPiece(iRookTo, m_pBoard[iRookFrom]);
					SetPiece(iRookFrom, PieceE.None);
					break;
			}
			SetPiece(move.EndPos, ePiece);
		}

		void UnmakeMove(MovePosS move)
		{
			PieceE ePiece = m_pBoard[move.EndPos];
			if (move.Type == MoveTypeE.PawnPromotion)
				ePiece = PieceE.Pawn | (ePiece & PieceE.Black);
			SetPiece(move.StartPos, ePiece);
			SetPiece(move.EndPos, move.Type == MoveTypeE.EnPassant ? PieceE.None : move.OriginalPiece);
			if (move.Type == MoveTypeE.EnPassant)
				SetPiece(move.StartPos / 8 * 8 + move.EndPos % 8, move.OriginalPiece);
			if (move.Type == MoveTypeE.Castle)
			{
				CastleRook(move, out int iRookFrom, out int iRookTo);
				SetPiece(iRookFrom, m_pBoard[iRookTo]);
				SetPiece(iRookTo, PieceE.None);
			}
		}

		/// <summary>
		/// Plays a move without logging it on MovePosStack; UndoMoveNoLog with the same move is its
		/// exact inverse.
		/// </summary>
		public RepeatResultE DoMoveNoLog(MovePosS move)
		{
			m_arrState.Add(m_iCastleFlags | ((m_iEnPassant + 1) << 4));
			bool bPawn = ((int)m_pBoard[move.StartPos] & 7) == (int)PieceE.Pawn;
			MakeMove(move);
			m_iCastleFlags &= ~(CastleMask(move.StartPos) | CastleMask(move.EndPos));
			m_iEnPassant = (bPawn && Math.Abs(move.EndPos - move.StartPos) == 16) ? (move.StartPos + move.EndPos) / 2 : -1;
			NextMoveColor = Other(NextMoveColor);
			m_arrHistory.Add(m_i64ZobristKey);
			int iCount = 0;
			for (int i = m_arrHistory.Count - 1; i >= 0; i -= 2)
			{
				if (m_arrHistory[i] == m_i64ZobristKey)
					iCount++;
			}
			return iCount >= 3 ? RepeatResultE.ThreeFoldRepeat : RepeatResultE.Ok;
		}

		public void UndoMoveNoLog(MovePosS move)
		{
			m_arrHistory.RemoveAt(m_arrHistory.Count - 1);
			int iState = m_arrState[m_arrState.Count - 1];
			m_arrState.RemoveAt(m_arrState.Count - 1);
			m_iCastleFlags = iState & 15;
			m_iEnPassant = (iState >> 4) - 1;
			UnmakeMove(move);
			NextMoveColor = Other(NextMoveColor);
		}

		/// <summary>
		/// Plays a move and logs it on MovePosStack, dropping the moves undone before it.
		/// </summary>
		public MoveResultE DoMove(MovePosS move)
		{
			RepeatResultE eRepeat = DoMoveNoLog(move);
			MovePosStack.Add(move);
			if (EnumMoveList(NextMoveColor).Count == 0)
				return IsCheck(NextMoveColor) ? MoveResultE.Mate : MoveResultE.TieNoMove;
			if (eRepeat == RepeatResultE.ThreeFoldRepeat)
				return MoveResultE.ThreeFoldRepeat;
			return IsCheck(NextMoveColor) ? MoveResultE.Check : MoveResultE.NoRepeat;
		}

		public void UndoMove()
		{
			UndoMoveNoLog(MovePosStack.CurrentMove);
			MovePosStack.PositionInList--;
		}

		/// <summary>
		/// Plays again the next undone move; false when there is none.
		/// </summary>
		public bool RedoMove()
		{
			if (MovePosStack.PositionInList + 1 >= MovePosStack.Count)
				return false;
			MovePosStack.PositionInList++;
			DoMoveNoLog(MovePosStack.CurrentMove);
			return true;
		}

		/// <summary>
		/// The score from White's side, by the evaluation of ePlayerColor's side.
		/// </summary>
		public int Points(SearchEngine.SearchMode searchMode, PlayerColorE ePlayerColor, int iDepth, int iMoveCountDelta, PosInfoS posInfoWhite, PosInfoS posInfoBlack)
		{
			BoardEvaluationTest boardEvaluation = (ePlayerColor == PlayerColorE.White) ? searchMode.m_boardEvaluationWhite : searchMode.m_boardEvaluationBlack;
			return boardEvaluation.Points(m_pBoard, iMoveCountDelta);
		}

		public bool FindBestMove(SearchEngine.SearchMode searchMode, PlayerColorE ePlayerColor, out MovePosS move, out int iPermCount, out int iCacheHit, out int iMaxDepth)
		{
			var searchEngine = new SearchEngineMinMax(null, new Random(), new Random());
			return searchEngine.FindBestMove(this, searchMode, ePlayerColor, out move, out iPermCount, out iCacheHit, out iMaxDepth);
		}

		public ChessBoard Clone()
		{
			var chessBoard = (ChessBoard)MemberwiseClone();
			chessBoard.m_pBoard = (PieceE[])m_pBoard.Clone();
			chessBoard.m_arrHistory = new List<long>(m_arrHistory);
			chessBoard.m_arrState = new List<int>(m_arrState);
			chessBoard.MovePosStack = MovePosStack.Clone();
			return chessBoard;
		}

		/// <summary>
		/// Writes the game's settings and its moves from the start position; LoadBoard plays them
		/// again.
		/// </summary>
		public void SaveBoard(BinaryWriter bw, string strName, PlayerColorE eBotColor, int iLevel, bool bGameMode, string strPlayerName1, string strPlayerName2)
		{
			bw.Write(strName);
			bw.Write((int)eBotColor);
			bw.Write(iLevel);
			bw.Write(bGameMode);
			bw.Write(strPlayerName1);
			bw.Write(strPlayerName2);
			bw.Write(MovePosStack.Count);
			bw.Write(MovePosStack.PositionInList);
			for (int i = 0; i < MovePosStack.Count; i++)
			{
				bw.Write(MovePosStack[i].StartPos);
				bw.Write(MovePosStack[i].EndPos);
			}
		}

		public void LoadBoard(BinaryReader br, out string strName, out PlayerColorE eBotColor, out int iLevel, out bool bGameMode, out string strPlayerName1, out string strPlayerName2)
		{
			strName = br.ReadString();
			eBotColor = (PlayerColorE)br.ReadInt32();
			iLevel = br.ReadInt32();
			bGameMode = br.ReadBoolean();
			strPlayerName1 = br.ReadString();
			strPlayerName2 = br.ReadString();
			int iCount = br.ReadInt32();
			int iPositionInList = br.ReadInt32();
			ResetBoard();
			for (int i = 0; i < iCount; i++)
			{
				byte iStartPos = br.ReadByte();
				byte iEndPos = br.ReadByte();
				MovePosS move = EnumMoveList(NextMoveColor).Find(m => m.StartPos == iStartPos && m.EndPos == iEndPos);
				DoMoveNoLog(move);
				MovePosStack.Add(move);
			}
			while (MovePosStack.PositionInList > iPositionInList)
				UndoMove();
		}
	}
}
