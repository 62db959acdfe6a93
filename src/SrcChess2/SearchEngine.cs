using System;
using System.Collections.Generic;

namespace SrcChess2
{
	/// <summary>
	/// Base of the search engines: lists the moves, orders them, and hands them to the engine's
	/// FindBestMove.
	/// </summary>
	public abstract class SearchEngine
	{
		public sealed class SearchMode
		{
			/// <summary>Only the values the game passes: no opening book ships, and the search runs on one thread.</summary>
			public enum OptionE { UseBook }

			public enum ThreadingModeE { OnePerProcessorForSearch }

			/// <summary>On shuffles the moves so that equal moves vary from game to game.</summary>
			public enum RandomModeE { Off, On }

			public BoardEvaluationTest m_boardEvaluationWhite;
			public BoardEvaluationTest m_boardEvaluationBlack;
			public OptionE m_eOption;
			public ThreadingModeE m_eThreadingMode;
			/// <summary>Plies to search; 0 deepens until m_iTimeOutInSec is over.</summary>
			public int m_iSearchDepth;
			public int m_iTimeOutInSec;
			public RandomModeE m_eRandomMode;

			public SearchMode(BoardEvaluationTest boardEvaluationWhite, BoardEvaluationTest boardEvaluationBlack, OptionE eOption, ThreadingModeE eThreadingMode,
				int iSearchDepth, int iTimeOutInSec, RandomModeE eRandomMode)
			{
				m_boardEvaluationWhite = boardEvaluationWhite;
				m_boardEvaluationBlack = boardEvaluationBlack;
				m_eOption = eOption;
				m_eThreadingMode = eThreadingMode;
				m_iSearchDepth = iSearchDepth;
				m_iTimeOutInSec = iTimeOutInSec;
				m_eRandomMode = eRandomMode;
			}
		}

		ITrace m_trace;
		Random m_rnd;
		protected bool m_bCancelSearch;

		protected SearchEngine(ITrace trace, Random rnd, Random rndRep)
		{
			m_trace = trace;
			m_rnd = rnd;
		}

		protected void TraceSearch(int iDepth, ChessBoard.PlayerColorE ePlayerColor, ChessBoard.MovePosS move, int iPts)
		{
			if (m_trace != null)
				m_trace.TraceSearch(iDepth, ePlayerColor, move, iPts);
		}

		protected abstract bool FindBestMove(ChessBoard chessBoard, SearchMode searchMode, ChessBoard.PlayerColorE ePlayerColor, List<ChessBoard.MovePosS> moveList,
			int[] arrIndex, ChessBoard.PosInfoS posInfo, ref ChessBoard.MovePosS moveBest, out int iPermCount, out int iCacheHit, out int iMaxDepth);

		/// <summary>
		/// Finds the best move of ePlayerColor on chessBoard, which it gives back as it was; false
		/// when the side has no move.
		/// </summary>
		public bool FindBestMove(ChessBoard chessBoard, SearchMode searchMode, ChessBoard.PlayerColorE ePlayerColor, out ChessBoard.MovePosS moveBest,
			out int iPermCount, out int iCacheHit, out int iMaxDepth)
		{
			List<ChessBoard.MovePosS> moveList = chessBoard.EnumMoveList(ePlayerColor);
			int[] arrIndex = new int[moveList.Count];
			for (int i = 0; i < arrIndex.Length; i++)
				arrIndex[i] = i;
			if (searchMode.m_eRandomMode == SearchMode.RandomModeE.On)
				m_rnd.Shuffle(arrIndex);
			moveBest = new ChessBoard.MovePosS();
			m_bCancelSearch = false;
			return FindBestMove(chessBoard, searchMode, ePlayerColor, moveList, arrIndex, ChessBoard.s_posInfoNull, ref moveBest, out iPermCount, out iCacheHit, out iMaxDepth);
		}
	}
}
