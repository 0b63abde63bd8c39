/*
 * Bridges the game interface and the server for the player's entity. Events fired by the interface
 * reach the same-named request methods here, which forward their arguments through baseCall or
 * cellCall to the server side of the entity. Server replies arrive as the on-prefixed methods,
 * which the engine invokes. Each one packs its arguments into an object array and fires it outward
 * for the interface. The only state touched is the notice text written into AccountInfo.
 */
namespace KBEngine
{
    using System.Collections.Generic;

    public class Avatar : Entity
    {
        public Avatar()
        {

        }

        /// <summary>
        /// Each registration routes an incoming event to the method whose name matches the string,
        /// so renaming a method without its string breaks that route with no compile error.
        /// </summary>
        public override void __init__()
        {
            Event.registerIn("reqEnterRoom", this, "reqEnterRoom");
            Event.registerIn("reqLeaveRoom", this, "reqLeaveRoom");
            Event.registerIn("recieveAction", this, "recieveAction");
            Event.registerIn("gameStart", this, "gameStart");
            Event.registerIn("gameOver", this, "gameOver");
            Event.registerIn("reqHeros", this, "reqHeros");
            Event.registerIn("reqUpdateLegion", this, "reqUpdateLegion");
            Event.registerIn("reqHeroInfo", this, "reqHeroInfo");
            Event.registerIn("reqBuyHero", this, "reqBuyHero");
            Event.registerIn("reqRankingInfo", this, "reqRankingInfo");
            Event.registerIn("sendCode", this, "sendCode");
            Event.registerIn("bindPhoneNumber", this, "bindPhoneNumber");
            Event.registerIn("switchAccount", this, "switchAccount");
            Event.registerIn("reqOrderInfo", this, "reqOrderInfo");
            Event.registerIn("appleOrderVerify", this, "appleOrderVerify");
            Event.registerIn("changeName", this, "changeName");
            Event.registerIn("sendMark", this, "sendMark");
            Event.registerIn("reqStatistics", this, "reqStatistics");
        }

        /// <summary>
        /// The values are fired by position, so listeners must unpack the array as account id,
        /// account info, legion, phone number.
        /// </summary>
        public void onAvatarInfo(string accountId, object accountInfo, object legion, string phoneNumber)
        {
            Event.fireOut("onAvatarInfo", new object[] { accountId, accountInfo, legion, phoneNumber });
        }

        public void reqStatistics()
        {
            baseCall("reqStatistics");
        }

        public void onStatistics(object statistics)
        {
            Event.fireOut("onStatistics", new object[] { statistics });
        }


        /// <summary>
        /// roomType travels as a byte, so only values 0 to 255 can be requested; the outcome
        /// arrives later through onEnterRoom.
        /// </summary>
        public void reqEnterRoom(byte roomType)
        {
            baseCall("reqEnterRoom", roomType);
        }

        public void reqLeaveRoom()
        {
            baseCall("reqLeaveRoom");
        }

        public void onEnterRoom(List<object> ids, object enemyInfo)
        {
            Event.fireOut("onEnterRoom", new object[] { ids, enemyInfo });
        }

        /// <summary>
        /// Match traffic (actions, pings, game start, marks) uses cellCall to reach the cell part
        /// of the entity, while account, shop and ranking requests use baseCall to reach the base.
        /// </summary>
        public void recieveAction(string actionStr)
        {
            cellCall("recieveAction", actionStr);
        }

        public void onRecieveAction(List<object> playerAction)
        {
            Event.fireOut("onRecieveAction", new object[] { playerAction });
        }

        public void reqPing(float time)
        {
            cellCall("reqPing", time);
        }

        public void gameStart()
        {
            cellCall("gameStart");
        }

        public void gameOver(bool vd, bool winOver)
        {
            baseCall("gameOver", vd, winOver);
        }

        public void reqHeros()
        {
            baseCall("reqHeros");
        }

        public void onHeros(List<object> haveHeros, List<object> noHaveHeros)
        {
            Event.fireOut("onHeros", new object[] { haveHeros, noHaveHeros });
        }

        /// <summary>
        /// The dictionary is sent as is in one call, so its keys and value types must match what
        /// the server defines for a legion.
        /// </summary>
        public void reqUpdateLegion(Dictionary<string, object> legion)
        {
            baseCall("reqUpdateLegion", legion);
        }

        public void reqHeroInfo(int id)
        {
            baseCall("reqHeroInfo", id);
        }

        public void onHeroInfo(object heroInfo)
        {
            Event.fireOut("onHeroInfo", new object[] { heroInfo });
        }

        /// <summary>
        /// The outcome returns through onBuyHero as a state code with coin and gem values.
        /// </summary>
        public void reqBuyHero(int id, int buyState)
        {
            baseCall("reqBuyHero", id, buyState);
        }

        public void onBuyHero(int state, uint coin, uint gem)
        {
            Event.fireOut("onBuyHero", new object[] { state, coin, gem });
        }

        /// <summary>
        /// The byte and ushort parameters cap winningStreak at 255 and both weekly coin values at
        /// 65535.
        /// </summary>
        public void onSettlementInfo(uint coins, uint level, byte winningStreak, ushort singleWeekTotalCoins, ushort singleWeekMaxCoins)
        {
            Event.fireOut("onSettlementInfo", new object[] { coins, level, winningStreak, singleWeekTotalCoins, singleWeekMaxCoins });
        }


        public void reqRankingInfo()
        { 
            baseCall("reqRankingInfo");
        }

        public void onRankingInfo(object infoList)
        {
            Event.fireOut("onRankingInfo", new object[] { infoList });
        }

        public void sendCode(string phoneNumber)
        {
            baseCall("sendCode", phoneNumber);
        }

        /// <summary>
        /// Only the code is sent here, so the phone number must already have reached the server
        /// through sendCode.
        /// </summary>
        public void bindPhoneNumber(string code)
        {
            baseCall("bindPhoneNumber", code);
        }

        public void onBindPhoneNumber(byte state)
        {
            Event.fireOut("onBindPhoneNumber", new object[] { state });
        }

        public void switchAccount(string code)
        {
            baseCall("switchAccount", code);
        }

        public void onSwitchAccount(byte state)
        {
            Event.fireOut("onSwitchAccount", new object[] { state });
        }

        /// <summary>
        /// The order comes back as a string in onOrderInfo, and payment completion is reported
        /// separately through onPayCallback with a product id and gem amount.
        /// </summary>
        public void reqOrderInfo(byte payType, int id)
        {
            baseCall("reqOrderInfo", payType, id);
        }

        public void onOrderInfo(string orderInfo)
        {
            Event.fireOut("onOrderInfo", new object[] { orderInfo });
        }

        public void onPayCallback(int productId, uint gem)
        {
            Event.fireOut("onPayCallback", new object[] { productId, gem });
        }

        public void appleOrderVerify(string receipt)
        {
            baseCall("appleOrderVerify", receipt);
        }

        /// <summary>
        /// Fires an empty array, so listeners get no data and act on the event alone.
        /// </summary>
        public void receiptBatches()
        {
            Event.fireOut("receiptBatches", new object[] { });
        }

        public void wxPayOrderInfo(string orderInfo)
        {
            Event.fireOut("wxPayOrderInfo", new object[] { orderInfo });
        }

        public void changeName(string name)
        {
            baseCall("changeName", name);
        }

        public void onChangeName(byte state, string name)
        {
            Event.fireOut("onChangeName", new object[] { state,name });
        }

        public void sendMark(int mark)
        {
            cellCall("sendMark", mark);
        }

        public void onSendMark(int mark)
        {
            Event.fireOut("onSendMark", new object[] { mark });
        }

        /// <summary>
        /// The fields are set before firing because onNotice carries an empty array; listeners read
        /// head, body and status from AccountInfo, and firing first would show them the previous
        /// notice.
        /// </summary>
        public void onNotice(string head,string body, int type)
        {
            AccountInfo.head = head;
            AccountInfo.body = body;
            AccountInfo.status = type;
            Event.fireOut("onNotice",new object[] { });
        }
    }
}
