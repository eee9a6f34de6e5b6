// The match's result page (TorusGameManager.mGameResult): GameResult's timer and GameResultPage with
// four rows a team, as the waiting room has four slots a team (each row's Name, Kill, Death and Point
// texts), and its Exit and Continue buttons.
public static class ResultPage
{
    public static void Build(TorusGameManager tgm)
    {
        tgm.mGameResult = Scenes.Obj("mGameResult", tgm.gameObject, typeof(GameResult), typeof(GameResultPage));
        tgm.mGameResult.GetComponent<GameResult>().delay = 10f;
        GameResultPage page = tgm.mGameResult.GetComponent<GameResultPage>();
        page.RedTeam = new GameResultSlot[4];
        page.BlueTeam = new GameResultSlot[4];
    }
}
