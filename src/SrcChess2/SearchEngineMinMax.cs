using System;
using System.Collections.Generic;

namespace SrcChess2
{
	public sealed class SearchEngineMinMax : SearchEngine
	{
		public SearchEngineMinMax(ITrace trace, Random rnd, Random rndRep)
			: base(trace, rnd, rndRep)
		{ }

		/// <summary>
		/// Negamax form: the score is from ePlayerColor's side, so the caller negates it. With too
		/// little material to mate, the position is a draw and scores 0.
		/// </summary>
		int MinMax(ChessBoard chessBoard, SearchMode searchMode, ChessBoard.PlayerColorE ePlayerColor, int iDepth, int iWhiteMoveCount, int iBlackMoveCount, ref int iPermCount)
		{
			// on vérifie si le roi peut se faire tuer. Si c'est pas le cas on met la position a 0 (roi seul ou roi + fou/cavalier).
			if (chessBoard.IsEnoughPieceForCheckMate())
			{
				if (iDepth == 0 || m_bCancelSearch) // fin de la recursion ?
				{
					// Leaf scores are negated for Black so that every level returns its score from
					// the side to move. The mobility term is white's move count minus black's.
					int iPoints = (ePlayerColor == ChessBoard.PlayerColorE.Black) ? -chessBoard.Points(searchMode, ePlayerColor,
						0, iWhiteMoveCount - iBlackMoveCount, ChessBoard.s_posInfoNull, ChessBoard.s_posInfoNull) :
						(chessBoard.Points(searchMode, ePlayerColor, 0, iWhiteMoveCount - iBlackMoveCount, ChessBoard.s_posInfoNull, ChessBoard.s_posInfoNull));
					++iPermCount;
					return iPoints;
				}

				List<ChessBoard.MovePosS> moveList = chessBoard.EnumMoveList(ePlayerColor);
				int iNewMoveCount = moveList.Count;
				// Store this side's move count so that the leaf evaluation sees the latest
				// mobility of both sides.
				if (ePlayerColor == ChessBoard.PlayerColorE.White)
				{
					iWhiteMoveCount = iNewMoveCount;
				}
				else
				{
					iBlackMoveCount = iNewMoveCount;
				} // end if

				// s'il n'y a pas de coup pour ePlayerColor, c'est soit perdu soit pat
				if (iNewMoveCount == 0)
				{
					// The remaining depth is added to the mate score. With 3 plies left it is
					// -1000003, with 1 left -1000001, so the winner prefers the quicker mate.
					// Stalemate scores 0.
					return chessBoard.IsCheck(ePlayerColor) ? (-1000000 - iDepth) : (0); // test pat
				}
				else
				{
					int iMax = int.MinValue;
					foreach (var move in moveList)
					{
						// On joue le coup
						var repeatResult = chessBoard.DoMoveNoLog(move);

						// si il y a repetition on met la position a 0
						int iPoints = (repeatResult == ChessBoard.RepeatResultE.Ok) ? -this.MinMax(chessBoard, searchMode, (ePlayerColor == ChessBoard.PlayerColorE.Black) ? ChessBoard.PlayerColorE.White : ChessBoard.PlayerColorE.Black,
							iDepth - 1, iWhiteMoveCount, iBlackMoveCount, ref iPermCount) : 0;

						// Every DoMoveNoLog must be undone, repetitions included, or the next
						// sibling move starts from a changed board.
						chessBoard.UndoMoveNoLog(move);

						if (iPoints > iMax)
						{
							iMax = iPoints;
						} // end if
					} // end foreach

					return iMax;
				}
			}

			return 0;
		}

		/// <summary>
		/// Top level of the search, tried in arrIndex order. Because of the strict "&gt;" the first
		/// move with the best score wins ties. It returns false only when arrIndex is empty.
		/// </summary>
		bool FindBestMoveUsingMinMaxAtDepth(ChessBoard chessBoard, SearchMode searchMode, ChessBoard.PlayerColorE ePlayerColor, List<ChessBoard.MovePosS> moveList, int[] arrIndex,
				int iDepth, ref ChessBoard.MovePosS moveBest, out int iPermCount)
		{
			var bFind = false;
			iPermCount = 0;

			// On fait le premier niveau : on choisit le coup qui maximise le resultat du minMax suivant
			int iMax = int.MinValue;
			ChessBoard.MovePosS move;
			int iPoints;
			int iWhiteMoveCount, iBlackMoveCount;
			// Only the side to move has a known move count at the root. The other side starts at 0
			// until the next ply sets it.
			if (ePlayerColor == ChessBoard.PlayerColorE.White)
			{
				iWhiteMoveCount = moveList.Count;
				iBlackMoveCount = 0;
			}
			else
			{
				iWhiteMoveCount = 0;
				iBlackMoveCount = moveList.Count;
			} // end if

			foreach (int iIndexMove in arrIndex)
			{
				move = moveList[iIndexMove];

				// On joue le coup
				var bl = chessBoard.DoMoveNoLog(move);

				// si il y a repetition on met la position a 0
				iPoints = (bl == ChessBoard.RepeatResultE.Ok) ? -this.MinMax(chessBoard, searchMode, (ePlayerColor == ChessBoard.PlayerColorE.Black) ? ChessBoard.PlayerColorE.White : ChessBoard.PlayerColorE.Black,
					iDepth - 1, iWhiteMoveCount, iBlackMoveCount, ref iPermCount) : 0;

				chessBoard.UndoMoveNoLog(move);

				if (iPoints > iMax)
				{
					TraceSearch(iDepth, ePlayerColor, move, iPoints);
					iMax = iPoints;
					moveBest = move;
					bFind = true;
				} // end if
			} // end foreach

			return bFind;
		}

		protected override bool FindBestMove(ChessBoard chessBoard, SearchMode searchMode, ChessBoard.PlayerColorE ePlayerColor, List<ChessBoard.MovePosS> moveList,
			int[] arrIndex, ChessBoard.PosInfoS posInfo, ref ChessBoard.MovePosS moveBest, out int iPermCount, out int iCacheHit, out int iMaxDepth)
		{
			bool bFind = false;
			iPermCount = 0;
			iCacheHit = 0;
			if (searchMode.m_iSearchDepth == 0)
			{
				// A depth of 0 selects timed mode, which deepens one ply per pass until the
				// deadline. Depth 1 always runs, and a pass in progress is never cut short, so the
				// timeout can be overrun. Each deeper pass overwrites moveBest.
				DateTime dateTimeNext = DateTime.Now + TimeSpan.FromSeconds(searchMode.m_iTimeOutInSec);
				int iDepth = 0;
				do
				{
					bFind = FindBestMoveUsingMinMaxAtDepth(chessBoard, searchMode, ePlayerColor, moveList, arrIndex, iDepth + 1, ref moveBest, out var iPermTmp);
					iPermCount += iPermTmp;

					++iDepth;
				}
				while (DateTime.Now < dateTimeNext);
				iMaxDepth = iDepth;
			}
			else
			{
				iMaxDepth = searchMode.m_iSearchDepth;
				bFind = FindBestMoveUsingMinMaxAtDepth(chessBoard, searchMode, ePlayerColor, moveList, arrIndex, iMaxDepth, ref moveBest, out iPermCount);
			}

			return bFind;
		}
	}
}
