/*
 * Declares CommentType's fifteen comment kinds and GameModel's three game modes.
 */
namespace EvlaLio.Games.YI2048
{
    public enum CommentType
    {
        firstSeason,
        firstYear,
        season,
        year,
        unlock,
        bademo,
        SSR,
        SR,
        depart,
        undo,
        lowout,
        rebuild,
        holiday,
        cut,
        cardup
    }

    public enum GameModel
    {
        /// <summary>
        /// CompanyMode has ordinal 0, so an unset GameModel reads as CompanyMode.
        /// </summary>
        CompanyMode,
        ClassicMode,
        FightMode
    }
}
