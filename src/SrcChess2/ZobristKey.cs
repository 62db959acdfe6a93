/*
 * Builds a fixed table of 64-bit values, one per square and piece code, and hashes a board as the
 * XOR of each square's entry. The seed is 0, so keys repeat from run to run. XOR undoes itself, so
 * a key updated move by move matches the key recomputed for the whole board.
 */
namespace SrcChess2
{
    public static class ZobristKey
    {
        static long[] s_pi64RndTable;

        static ZobristKey()
        {
            var rnd = new System.Random(0);
            // There are 64 squares with 16 slots each, and the index is square*16 + piece code, so
            // piece codes must stay below 16.
            s_pi64RndTable = new long[64 * 16];
            for (int i = 0; i < (64 * 16); ++i)
            {
                var i64 = (long)rnd.Next(0x10000);
                var i64_1 = (long)rnd.Next(0x10000);
                var i64_2 = (long)rnd.Next(0x10000);
                var i64_3 = (long)rnd.Next(0x10000);
                // Next(0x10000) gives 0 to 65535, so four 16-bit draws shifted by 48, 32, 16 and 0
                // fill all 64 bits.
                s_pi64RndTable[i] = (i64 << 48) | (i64_1 << 32) | (i64_2 << 16) | i64_3;
            }
        }

        public static long UpdateZobristKey(long i64ZobristKey, int iPos, ChessBoard.PieceE eOldPiece, ChessBoard.PieceE eNewPiece)
        {
            // Shifting left by 4 multiplies by 16, so square 10 starts at index 160.
            var i = iPos << 4;
            i64ZobristKey ^= s_pi64RndTable[i + (byte)eOldPiece] ^ s_pi64RndTable[i + (byte)eNewPiece];
            return i64ZobristKey;
        }

        /// <summary>
        /// Updates two squares in one call, for example a move's origin and destination.
        /// </summary>
        public static long UpdateZobristKey(long i64ZobristKey,
                                            int iPos1, ChessBoard.PieceE eOldPiece1, ChessBoard.PieceE eNewPiece1,
                                            int iPos2, ChessBoard.PieceE eOldPiece2, ChessBoard.PieceE eNewPiece2)
        {
            var i1 = iPos1 << 4;
            var i2 = iPos2 << 4;

            i64ZobristKey ^= s_pi64RndTable[i1 + (byte)eOldPiece1] ^ s_pi64RndTable[i1 + (byte)eNewPiece1] ^
                s_pi64RndTable[i2 + (byte)eOldPiece2] ^ s_pi64RndTable[i2 + (byte)eNewPiece2];
            return i64ZobristKey;
        }

        public static long ComputeBoardZobristKey(ChessBoard.PieceE[] peBoard)
        {
            long i64 = 0;

            for (int i = 0; i < 64; ++i)
            {
                // Every square adds its entry, including whatever code marks an empty square.
                i64 ^= s_pi64RndTable[(i << 4) + (byte)peBoard[i]];
            }

            return i64;
        }
    }
}
