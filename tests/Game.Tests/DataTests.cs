/*
 * Tests the data layer directly, without the UI harness. Start resets the engine, initialises the
 * data managers and only then seeds tables. Stop undoes the static state that replies, listeners
 * and login leave behind, and every test calls it in finally. Response builds a ClientResponse as
 * the socket would deliver it, and Load wraps that in a NetParam with a seq and feeds it to
 * DataManager.LoadDataSocket, whose result is 0 or the reply's ret_code. The tests cover storing
 * and merging reply tables, local copies for pending requests, texts and requirement checks,
 * reward parsing, and a full round trip over a loopback TCP socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using client_netio_protocol;
using Pomelo.DotNetClient;
using UnityEngine;
using Xunit;

public class DataTests
{
    static void Start(params (string name, string json)[] tables)
    {
        Engine.Reset();
        DataManager.Init();
        GameData.Init();
        DocmData.Init();
        // Tables are seeded only after every Init has run, so the seeded values are what the test
        // reads.
        foreach ((string name, string json) t in tables)
        {
            DataManager.SetTable(t.name, new JSONObject(t.json));
        }
    }

    static void Stop()
    {
        // These managers are static, so each flag, listener and table is reset here for the next
        // test.
        DataManager.LoginOver = false;
        TimerManager.HasInitGameTime = false;
        MsgManager.RemoveAllListener();
        DataManager.UnInit();
        Engine.Reset();
        // A reply sets the game clock (1700000000 in Response), so the clock is put back to the
        // current Unix time here.
        TimerManager.SetGameTime(TimerManager.UnixTime());
    }

    /// <summary>
    /// A server reply as the socket hands it on: one response with the given tables (updt_type
    /// 0 the whole table, else an update to merge; JSON text).
    /// </summary>
    static ClientResponse Response(uint seq, int ret_code, params (string name, int updt_type, string json)[] tables)
    {
        ClientResponse response = new ClientResponse();
        response.service_type = (int)PackageType.CLIENT__COMMAND_RSP;
        response.seq = seq;
        response.ret_code = ret_code;
        // The fixed game time, uid and sid are read back by the first test as the clock, the user
        // id and res_header's sid.
        response.game_time = 1700000000;
        response.uid = 42;
        response.sid = 3;
        foreach ((string name, int updt_type, string json) t in tables)
        {
            TableDomData table = new TableDomData();
            table.table_name = t.name;
            table.updt_type = t.updt_type;
            // Every table is sent as JSON text in UTF-8. updt_type 0 replaces the table whole; any
            // other value merges into the stored table.
            table.dom_type = (int)TableDomData.TABLE_DOM_TYPE.JSON;
            table.dom_data = Encoding.UTF8.GetBytes(t.json);
            response.table_dom_data.Add(table);
        }
        return response;
    }

    static int Load(int seq, ClientResponse response)
    {
        NetParam param = new NetParam();
        param.m_seq_num = seq;
        param.m_socket_response_list = new List<ClientResponse> { response };
        // A test-made seq is enough here: the response list is handed over directly and no socket
        // is involved.
        return DataManager.LoadDataSocket(param);
    }

    [Fact]
    public void ReplyTablesAreStoredWholeOrMergedAndAnnouncedOnceLoggedIn()
    {
        Start();
        // Without this listener the reply's header would not reach res_header or the game clock.
        MsgManager.AddListener("system:action_res_header_update", DataRefreshCtl.action_res_header_update);
        // With the flag cleared, the first reply sets the clock to its game_time.
        TimerManager.HasInitGameTime = false;
        try
        {
            // The first reply also sets the game clock to the server's time (DataRefreshCtl).
            Assert.Equal(0, Load(1, Response(1, 0, ("svr_player", 0, "{\"uid\":42,\"level\":7,\"name\":\"Lord\"}"))));
            Assert.Equal(7, UserData.GetUserLevel());
            Assert.Equal(42, UserData.GetUserId());
            Assert.Equal(3, DataManager.GetTable("res_header").m_sid);
            Assert.Equal(1700000000, TimerManager.GameTime());

            // An update carries only what changed; the rest of the table stays.
            List<string> heard = new List<string>();
            MsgManager.AddListener("data:action_svr_player_update", () => heard.Add("svr_player"));
            // updt_type 1 merges only level, so the stored name "Lord" survives.
            Assert.Equal(0, Load(2, Response(2, 0, ("svr_player", 1, "{\"level\":8}"))));
            Assert.Equal(8, UserData.GetUserLevel());
            Assert.Equal("Lord", DataManager.GetTable("svr_player").m_data["name"].str);
            // Nothing is announced while LoginOver is false, even though the table was loaded
            // twice.
            Assert.Empty(heard);

            // A failed request gives its code and changes nothing.
            Assert.Equal(12, Load(3, Response(3, 12, ("svr_player", 0, "{\"level\":1}"))));
            Assert.Equal(8, UserData.GetUserLevel());

            // What the server pushes unasked is stored alike.
            Hashtable push = new Hashtable();
            // A push arrives as a Package under "pkg" on data:push_data, with seq 0, and is stored
            // like a reply.
            push.Add("pkg", new Package(PackageType.CLIENT__DATA_PUSH_RSP, new List<ClientResponse> { Response(0, 0, ("svr_login", 0, "{\"gem\":3}")) }));
            MsgManager.Broadcast("data:push_data", push);
            Assert.Equal(3, UserData.GetGems());

            // The login's end announces the tables loaded so far, then each load announces its own.
            DataManager.LoginOver = true;
            // svr_player was loaded twice before the login ended, yet it is announced once.
            Assert.Equal(new[] { "svr_player" }, heard);
            Assert.Equal(0, Load(4, Response(4, 0, ("svr_player", 1, "{\"level\":9}"))));
            Assert.Equal(new[] { "svr_player", "svr_player" }, heard);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void PendingRequestShowsItsLocalCopyUntilItsReplyOrFailure()
    {
        Start(("svr_login", "{\"gem\":100}"), ("svr_action_list", "{\"a1\":{\"id\":1}}"),
            ("doc_err_info", "{\"1000\":{\"info\":\"Error\"},\"7\":{\"info\":\"No gems\"}}"));
        try
        {
            // As BuildingModel does for an instant build (request 5): the change shows at once.
            DataTable login = DataManager.GetLocalTable("svr_login", true, 0, 5);
            login.m_data.SetField("gem", new JSONObject(70));
            DataManager.SetLocalTable("svr_login", login.m_data, 5, 0);
            DataManager.GetLocalTable("svr_action_list", true, 1, 5);
            // The local copy adds c1, and the shown table holds both the stored a1 and c1.
            DataManager.SetLocalTable("svr_action_list", new JSONObject("{\"c1\":{\"id\":2}}"), 5, 1);
            Assert.Equal(70, UserData.GetGems());
            Assert.True(DataManager.GetTable("svr_action_list").m_data.HasField("a1"));
            Assert.True(DataManager.GetTable("svr_action_list").m_data.HasField("c1"));

            // The reply to request 5 brings the server's table in place of the copy; the copies
            // of tables it did not bring are dropped when the request is over.
            Assert.Equal(0, Load(5, Response(5, 0, ("svr_login", 0, "{\"gem\":75}"))));
            Assert.Equal(75, UserData.GetGems());
            NetParam over = new NetParam();
            over.m_seq_num = 5;
            over.m_local_table = new List<string> { "svr_login", "svr_action_list" };
            // svr_action_list was not in request 5's reply, so ending the request drops its copy
            // and c1 disappears.
            DataManager.ClearLocalTable(over);
            Assert.False(DataManager.GetTable("svr_action_list").m_data.HasField("c1"));

            // A failed request with local copies takes them all back and shows its error.
            DataTable again = DataManager.GetLocalTable("svr_login", true, 0, 6);
            again.m_data.SetField("gem", new JSONObject(10));
            DataManager.SetLocalTable("svr_login", again.m_data, 6, 0);
            Assert.Equal(10, UserData.GetGems());
            string error = null;
            MsgManager.AddListener("Error:action_open", (Hashtable h) => error = (string)h["content"]);
            NetParam failed = new NetParam();
            failed.m_seq_num = 6;
            failed.m_err_code = 7;
            failed.m_local_table = new List<string> { "svr_login" };
            // The failure restores the last server value (75, not the local 10) and broadcasts
            // doc_err_info's text followed by the code.
            DataManager.ClearLocalTableTotalList(failed);
            Assert.Equal(75, UserData.GetGems());
            Assert.Equal("No gems 7", error);
        }
        finally
        {
            Stop();
        }
    }

    /// <summary>
    /// Builds one city whose resource array holds food at index 1 and whose building "5" is [3,
    /// castle_level], the castle the requirement below checks.
    /// </summary>
    static string CityList(int castle_level, int food)
    {
        return "[{\"base\":[0,0,0,0],\"resource\":[0," + food + "],\"production\":[[0,0,0,0],[0,0,100000,0]],"
            + "\"building\":{\"5\":[3," + castle_level + "]}}]";
    }

    [Fact]
    public void StaticTablesGiveTextsAndTheUpgradeCheckWithItsGemPrice()
    {
        // game_basic is read by index; all other entries stay 0.
        int[] basic = new int[26];
        basic[DataUtil.BASIC_INDEX_SECONDS_PER_GEM] = 60;
        basic[DataUtil.BASIC_INDEX_RESOURCE_PER_GEM] = 100;
        Start(("doc_label", "{\"14\":{\"info\":\"Lv.STRING0\"}}"), ("sub_doc_label", "{\"15\":{\"info\":\"Extra\"}}"),
            ("doc_err_info", "{\"1000\":{\"info\":\"Error\"},\"7\":{\"info\":\"No gems\"}}"),
            ("game_basic", "[" + string.Join(",", basic) + "]"), ("svr_city_list", CityList(1, 300)));
        try
        {
            // STRING0 in the label is replaced by the given "12".
            Assert.Equal("Lv.12", DocmData.GetEscLabel((int)DocmData.EscEnumType.LVCN, "12"));
            Assert.Equal("Extra", DocmData.GetLabel(15));
            // An id missing from both label tables comes back as "label" plus the id.
            Assert.Equal("label99", DocmData.GetLabel(99));
            Assert.Equal("No gems 7", DocmData.GetErrorDesc(7));
            // Code 8 has no entry, so entry 1000's "Error" is used with the code appended.
            Assert.Equal("Error 8", DocmData.GetErrorDesc(8));

            // Level 1 of a building asks for the castle (3) at level 2, 500 of resource 1, 120 s.
            GameBaseData.Requirements r;
            // r0 is indexed by level. Level 0 costs 60 s with no requirements. Level 1 costs 120 s
            // and asks for [7,3,2], the castle (3) at level 2, and [3,1,500], 500 of resource 1.
            Assert.True(BaseDataUtil.TryParse(new JSONObject("{\"r0\":[{\"a0\":60,\"a1\":[]},{\"a0\":120,\"a1\":[[7,3,2],[3,1,500]]}]}"), out r));
            CheckRequirement check = DataUtil.ParseRequireList(r, 1);
            // The castle is at 1 and needs 2, so the result is ACTION_REQUIRE_ORDER, with 1 and
            // 300 recorded as owned.
            Assert.Equal(DataUtil.ACTION_REQUIRE_ORDER, check.m_check_result);
            Assert.Equal(1, check.m_require_list[0].m_own);
            Assert.Equal(300, check.m_require_list[1].m_own);

            // With the castle high enough only resources lack, which gems buy: 200 lacking at
            // 100 a gem and 120 s at 60 s a gem.
            DataManager.SetTable("svr_city_list", new JSONObject(CityList(2, 300)));
            check = DataUtil.ParseRequireList(r, 1);
            Assert.Equal(DataUtil.ACTION_REQUIRE_NOT_GEM, check.m_check_result);
            // 500 - 300 = 200 lacking at 100 a gem gives 2, and 120 s at 60 s a gem gives 2, so 4
            // in all.
            Assert.Equal(4, check.m_max_gem_cost);
            // 121 s is a little over two gems' worth of time, and the price rounds up to 3.
            Assert.Equal(3, DataUtil.TimeToGem(121));

            DataManager.SetTable("svr_city_list", new JSONObject(CityList(2, 600)));
            // 600 food covers the 500, so the check gives ACTION_REQUIRE_RESOURCE.
            Assert.Equal(DataUtil.ACTION_REQUIRE_RESOURCE, DataUtil.ParseRequireList(r, 1).m_check_result);
            // r0 has entries for levels 0 and 1 only, so level 2 gives ACTION_REQUIRE_NOT_EXIST.
            Assert.Equal(DataUtil.ACTION_REQUIRE_NOT_EXIST, DataUtil.ParseRequireList(r, 2).m_check_result);
        }
        finally
        {
            Stop();
        }
    }

    [Fact]
    public void RewardsTakeTheirNamesAndIconsFromTheTablesInEveryShape()
    {
        Start(("doc_item", "{\"216\":{\"name\":\"Avatar card\",\"desc\":\"Changes the avatar\",\"chest_desc\":\"\"}}"),
            ("doc_resource", "[{\"id\":\"0\",\"name\":\"Gold\"},{\"id\":\"1\",\"name\":\"Food\"}]"));
        try
        {
            // Rewards are [type, id, num] triples. Type 0 names item 216 from doc_item; type 3
            // names resource 1 from doc_resource.
            List<Reward> list = DataUtil.ParseRewardList(new JSONObject("[[0,216,2],[3,1,500]]"));
            Assert.Equal(2, list.Count);
            Assert.Equal("Avatar card", list[0].m_name);
            Assert.Equal("Changes the avatar", list[0].m_desc);
            Assert.Equal(2, list[0].m_num);
            Assert.Equal(DataUtil.GetIconName(ICON_TYPE.ITEM, 216), list[0].m_icon_name);
            Assert.Equal("Food", list[1].m_name);
            Assert.Equal(500, list[1].m_num);

            // One reward on its own and the object form are read alike.
            Assert.Equal("Avatar card", Assert.Single(DataUtil.ParseRewardList(new JSONObject("[0,216,2]"))).m_name);
            Reward food = Assert.Single(DataUtil.ParseRewardList(new JSONObject("[{\"type\":3,\"id\":1,\"num\":5}]")));
            Assert.Equal("Food", food.m_name);
            Assert.Equal(5, food.m_num);
        }
        finally
        {
            Stop();
        }
    }

    static byte[] Read(Socket socket, int length)
    {
        // Receive may return fewer bytes than asked, so reading loops until length bytes are in. A
        // closed connection returns 0 and fails the assertion instead of looping forever.
        byte[] bytes = new byte[length];
        for (int got = 0; got < length;)
        {
            int read = socket.Receive(bytes, got, length - got, SocketFlags.None);
            Assert.True(read > 0);
            got += read;
        }
        return bytes;
    }

    static T Wait<T>(Func<T> poll) where T : class
    {
        // Polls every 10 ms for up to 5 s and returns the first non-null value, else throws
        // TimeoutException.
        for (DateTime end = DateTime.Now.AddSeconds(5); DateTime.Now < end; Thread.Sleep(10))
        {
            T value = poll();
            if (value != null)
            {
                return value;
            }
        }
        throw new TimeoutException();
    }

    [Fact]
    public void RequestReachesTheServerAsItReadsItAndTheReplyComesBackByItsSeq()
    {
        Start();
        // The server URL is a static; it is saved here and restored in finally.
        string host = Const.s_server_url;
        Const.s_server_url = "http://dev.game.example:9090/module=bob_dev_group_hu/";
        // Port 0 lets the system pick a free port, which Init then reads from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        AsynchronousClient client = AsynchronousClient.Instance();
        // The client is one per process: what an earlier test's game received stays in it.
        client.ClearAllPackage();
        try
        {
            List<NetWorkState> states = new List<NetWorkState>();
            client.Init("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, s => states.Add(s));
            client.Reconnect();
            using (Socket server = listener.AcceptSocket())
            {
                // Receives are popped on every poll while waiting for CONNECTED; CONNECTING must
                // have been reported first.
                Wait(() => { client.PopReceivePackage(-1); return states.Contains(NetWorkState.CONNECTED) ? states : null; });
                Assert.Equal(NetWorkState.CONNECTING, states[0]);

                MdNetParam param = new MdNetParam(Const.s_server_url, "building_upgrade");
                param.AddParam("key0", 12);
                param.AddParam("key1", "a b&c=d");
                client.AddSendPackage(param);

                // The server reads a header (type, body length), then the request.
                byte[] header = Read(server, PackageProtocol.HEADER_LENGTH);
                PackageType type;
                int length;
                Assert.True(PackageProtocol.decodeHeader(header, out type, out length));
                Assert.Equal(PackageType.CLIENT__COMMAND_REQ, type);
                ClientRequest request = PackageProtocol.decodeRequest(Read(server, length));
                Assert.Equal("building_upgrade", request.cmd);
                Assert.Equal((uint)param.m_seq_num, request.seq);
                string url = Encoding.UTF8.GetString(request.req_url);
                Assert.StartsWith(Const.s_server_url, url);
                Dictionary<string, string> query = new Dictionary<string, string>();
                // The query after "?request=" (9 characters) is split on '&' and each pair at its
                // first '='. key1's '&', '=' and space must be URL-encoded, or they would split
                // the value.
                foreach (string pair in url.Substring(url.IndexOf("?request=") + 9).Split('&'))
                {
                    query[pair.Split('=')[0]] = WebUtility.UrlDecode(pair.Substring(pair.IndexOf('=') + 1));
                }
                Assert.Equal("building_upgrade", query["command"]);
                Assert.Equal(param.m_seq_num.ToString(), query["reqno"]);
                Assert.Equal("12", query["key0"]);
                Assert.Equal("a b&c=d", query["key1"]);

                // A heartbeat answer is the client's own; the reply may arrive in pieces.
                server.Send(PackageProtocol.encode(PackageType.CLIENT__HEARTBEAT_RSP, new List<ClientResponse> { Response(0, 0) }));
                byte[] reply = PackageProtocol.encode(PackageType.CLIENT__COMMAND_RSP,
                    new List<ClientResponse> { Response((uint)param.m_seq_num, 0, ("svr_login", 0, "{\"gem\":5}")) });
                // The reply is sent as 5 bytes, a 50 ms pause, and then the rest, so the client
                // must join the pieces.
                server.Send(reply, 0, 5, SocketFlags.None);
                Thread.Sleep(50);
                server.Send(reply, 5, reply.Length - 5, SocketFlags.None);

                Package package = Wait(() => client.PopReceivePackage(param.m_seq_num));
                Assert.Null(client.PopReceivePackage(-1));
                // The received responses go through the same LoadDataSocket path as Load uses.
                param.m_socket_response_list = package.m_response_list;
                Assert.Equal(0, DataManager.LoadDataSocket(param));
                Assert.Equal(5, UserData.GetGems());
            }
        }
        finally
        {
            // The shared client is disconnected and the listener stopped before the URL and data
            // state are restored.
            client.Disconnect();
            listener.Stop();
            Const.s_server_url = host;
            Stop();
        }
    }
}
