/*
 * Builds share links for the Twitter tweet intent: each Get method picks a message body by share
 * phase and, for the mini-games, by success or failure, picks a target page by server type,
 * URL-escapes both and puts them into BaseUrlString. The four methods follow the same steps and
 * differ only in their message and page constants. Phases 0 and 4, and any other unlisted phase
 * value, leave the text empty, and a server type outside the three handled ones leaves the target
 * empty; the link is still built from those empty parts.
 */
using UnityEngine;

public class StringManager : SingletonBehaviourBase<StringManager>
{
    /// <summary>
    /// The {0} slot receives the escaped target page and {1} the escaped tweet text, so both must
    /// be escaped before they are formatted in.
    /// </summary>
    public static readonly string BaseUrlString = "https://twitter.com/intent/tweet?url={0}&text={1}";

    //  Twitter用文字列系
    public static readonly string TweetTitle = "【#円環の理大運動会 開幕！】";    //  []内はハッシュタグ付け禁止
    /// <summary>
    /// Included only in phase 1 messages, between the body line and the hashtag.
    /// </summary>
    public static readonly string TweetCampaign = "@oblera をフォローして、ゲーム内からシェアすると「#金のまどか先輩像」を抽選で1名様にプレゼント！\n応募期間は2019年4月1日23:59まで！";
    public static readonly string TweetHashTag = "#マギレコ";
    /// <summary>
    /// Body line for the character-select share; it takes no arguments.
    /// </summary>
    public static readonly string TweetStringCharacterSelect = "ミニゲームをプレイしてハイスコアを目指そう！";
    /// <summary>
    /// Success templates take the caller's score string in {0}; failure lines take no arguments and
    /// are used as they are.
    /// </summary>
    public static readonly string TweetStringGame1Success = "「ドキドキかけっこ」で魔女から「{0}」で逃げ切りました。";
    public static readonly string TweetStringGame1Failed = "「ドキドキかけっこ」で魔女に捕まりました。";
    public static readonly string TweetStringGame2Success = "「キュゥべえ投げ」で「{0}」キュゥべえハンマーを飛ばしました。";
    public static readonly string TweetStringGame2Failed = "「キュゥべえ投げ」でキュゥべえハンマーをうまく投げられませんでした。";
    public static readonly string TweetStringGame3Success = "「魔女棒倒し」で魔女を「{0}」で倒しました。";
    public static readonly string TweetStringGame3Failed = "「魔女棒倒し」で魔女を倒せませんでした。";

    //  開発環境
    public static readonly string DevCharacterSelectUrl = "https://dev-share.example/share/main/";
    /// <summary>
    /// Each environment block has one page per share kind; serverType chooses the block and the
    /// called method picks the entry.
    /// </summary>
    public static readonly string DevGame1SuccessUrl = "https://dev-share.example/share/race-success/";
    public static readonly string DevGame1FailedUrl = "https://dev-share.example/share/race-failed/";
    public static readonly string DevGame2SuccessUrl = "https://dev-share.example/share/hammer-success/";
    public static readonly string DevGame2FailedUrl = "https://dev-share.example/share/hammer-failed/";
    public static readonly string DevGame3SuccessUrl = "https://dev-share.example/share/pole-success/";
    public static readonly string DevGame3FailedUrl = "https://dev-share.example/share/pole-failed/";

    //  ステージング環境
    public static readonly string StgCharacterSelectUrl = "https://stg-share.example/share/main/";
    public static readonly string StgGame1SuccessUrl = "https://stg-share.example/share/race-success/";
    public static readonly string StgGame1FailedUrl = "https://stg-share.example/share/race-failed/";
    public static readonly string StgGame2SuccessUrl = "https://stg-share.example/share/hammer-success/";
    public static readonly string StgGame2FailedUrl = "https://stg-share.example/share/hammer-failed/";
    public static readonly string StgGame3SuccessUrl = "https://stg-share.example/share/pole-success/";
    public static readonly string StgGame3FailedUrl = "https://stg-share.example/share/pole-failed/";

    //  本番環境
    public static readonly string PrdCharacterSelectUrl = "https://share.example/share/main/";
    public static readonly string PrdGame1SuccessUrl = "https://share.example/share/race-success/";
    public static readonly string PrdGame1FailedUrl = "https://share.example/share/race-failed/";
    public static readonly string PrdGame2SuccessUrl = "https://share.example/share/hammer-success/";
    public static readonly string PrdGame2FailedUrl = "https://share.example/share/hammer-failed/";
    public static readonly string PrdGame3SuccessUrl = "https://share.example/share/pole-success/";
    public static readonly string PrdGame3FailedUrl = "https://share.example/share/pole-failed/";

	//  Functions-----------------------------------------------------------------
    //  初期化
	public void Initialize()
	{
	}

    /// <summary>
    /// phase selects the text layout and serverType the target page, both compared by exact value;
    /// e.g. phase 2 on Staging gives the title, body line and hashtag joined by newlines, paired
    /// with StgCharacterSelectUrl.
    /// </summary>
    public string GetCharacterSelectTweetString( int phase, GameManager.ServerType serverType )
    {
        string urlString = string.Empty;
        string textString = string.Empty;

        // Phases 0 and 4 keep the empty text, so the text parameter of the link is empty.
        if( phase == 0 ) {  // 配布前
        }
        else if( phase == 1 ) { // 配布開始前
            // Phase 1 adds the campaign line as a fourth line before the hashtag.
            textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, TweetStringCharacterSelect, TweetCampaign, TweetHashTag );
        }
        else if( phase == 2 ) { // 配布中
            // Phases 2 and 3 build the same three-line text: title, body line, hashtag.
            textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringCharacterSelect, TweetHashTag );
        }
        else if( phase == 3 ) { // 配布終了後
            // Same layout as phase 2.
            textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringCharacterSelect, TweetHashTag );
        }
        else if( phase == 4 ) { // 画面遷移不可
        }

        // Any server type other than the three checked below leaves targetUrl empty.
        string targetUrl = string.Empty;
        if( serverType == GameManager.ServerType.Development )
        {
            targetUrl = DevCharacterSelectUrl;
        }
        else if( serverType == GameManager.ServerType.Staging )
        {
            targetUrl = StgCharacterSelectUrl;
        }
        else if( serverType == GameManager.ServerType.Product )
        {
            targetUrl = PrdCharacterSelectUrl;
        }
        urlString = string.Format( BaseUrlString, WWW.EscapeURL( targetUrl ), WWW.EscapeURL( textString ) );

        return urlString;
    }

    //  ミニゲーム１(ドキドキかけっこ)のツイートを取得
    public string GetGame1TweetString( string scoreString, bool isSuccess, int phase, GameManager.ServerType serverType )
    {
        // Same phase and server rules as the character-select method; isSuccess picks between the
        // success template filled with scoreString and the fixed failure line, and between the
        // success and failure pages.
        string urlString = string.Empty;
        string textString = string.Empty;
        string targetUrl = string.Empty;

        if( isSuccess )
        {
            // scoreString is inserted as given, with no formatting here; the failure branch never
            // uses it.
            string successString = string.Format( TweetStringGame1Success, scoreString );
            // The phase layouts match the character-select method, with the success line in place
            // of the body line.
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, successString, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // The page is chosen inside the success branch, so a success page is only ever paired
            // with success text.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame1SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame1SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame1SuccessUrl;
            }
        }
        else {
            // Failure text mirrors the success layouts but uses the fixed failure line.
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, TweetStringGame1Failed, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame1Failed, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame1Failed, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // Failure pages come from the same three environment blocks as the success pages.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame1FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame1FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame1FailedUrl;
            }
        }

        // Escaped and formatted exactly as in the character-select method.
        urlString = string.Format( BaseUrlString, WWW.EscapeURL( targetUrl ), WWW.EscapeURL( textString ) );

        return urlString;
    }

    //  ミニゲーム２(キュゥべえ投げ)のツイートを取得
    public string GetGame2TweetString( string scoreString, bool isSuccess, int phase, GameManager.ServerType serverType )
    {
        // Identical structure to the game 1 method, using the game 2 templates and pages.
        string urlString = string.Empty;
        string textString = string.Empty;
        string targetUrl = string.Empty;

        if( isSuccess )
        {
            // The score string fills the {0} slot of the game 2 success template.
            string successString = string.Format( TweetStringGame2Success, scoreString );
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, successString, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // Success pages for game 2 by server type; an unhandled type leaves the target empty.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame2SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame2SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame2SuccessUrl;
            }
        }
        else {
            // Failure branch: same phase layouts with the fixed game 2 failure line.
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, TweetStringGame2Failed, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame2Failed, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame2Failed, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // Failure pages for game 2 by server type.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame2FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame2FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame2FailedUrl;
            }
        }

        // Escaped and formatted as in the other share methods.
        urlString = string.Format( BaseUrlString, WWW.EscapeURL( targetUrl ), WWW.EscapeURL( textString ) );

        return urlString;
    }

    //  ミニゲーム３(魔女棒倒し)のツイートを取得
    public string GetGame3TweetString( string scoreString, bool isSuccess, int phase, GameManager.ServerType serverType )
    {
        // Identical structure again, using the game 3 templates and pages.
        string urlString = string.Empty;
        string textString = string.Empty;
        string targetUrl = string.Empty;

        if( isSuccess )
        {
            // The score string fills the {0} slot of the game 3 success template.
            string successString = string.Format( TweetStringGame3Success, scoreString );
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, successString, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, successString, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // Success pages for game 3 by server type; an unhandled type leaves the target empty.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame3SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame3SuccessUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame3SuccessUrl;
            }
        }
        else {
            // Failure branch: same phase layouts with the fixed game 3 failure line.
            if( phase == 0 ) {  // 配布前
            }
            else if( phase == 1 ) { // 配布開始前
                textString = string.Format( "{0}\n{1}\n{2}\n{3}", TweetTitle, TweetStringGame3Failed, TweetCampaign, TweetHashTag );
            }
            else if( phase == 2 ) { // 配布中
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame3Failed, TweetHashTag );
            }
            else if( phase == 3 ) { // 配布終了後
                textString = string.Format( "{0}\n{1}\n{2}", TweetTitle, TweetStringGame3Failed, TweetHashTag );
            }
            else if( phase == 4 ) { // 画面遷移不可
            }
            // Failure pages for game 3 by server type.
            if( serverType == GameManager.ServerType.Development )
            {
                targetUrl = DevGame3FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Staging )
            {
                targetUrl = StgGame3FailedUrl;
            }
            else if( serverType == GameManager.ServerType.Product )
            {
                targetUrl = PrdGame3FailedUrl;
            }
        }

        // Escaped and formatted as in the other share methods.
        urlString = string.Format( BaseUrlString, WWW.EscapeURL( targetUrl ), WWW.EscapeURL( textString ) );

        // The result is the complete intent link, with both parts already escaped.
        return urlString;
    }
}
