/*
 * Keeps the ontime_device_subscription table in step with changes to devices and device items. It
 * then registers the affected points with an oBIX watch and stores the values the watch returns in
 * ontime_device_rawdata. Each public method writes or deletes subscription rows and turns each
 * row's device number and point name into an oBIX href. It posts the hrefs to the watch's add
 * endpoint, converts the XML reply to JSON and upserts one raw-data row per returned real or bool
 * point. The injected connection and transaction are shared by the queries; this class never
 * opens, commits, rolls back or disposes them, so the caller decides when the work is committed.
 */
using Dapper;
using Microsoft.Extensions.Options;
using Newtonsoft.Json.Linq;
using Repository.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace Repository.Services.Implement
{
    public class OntimeDeviceSubscripService
    {
        private readonly IDbConnection conn;
        /// <summary>
        /// This is passed to the subscription inserts and deletes so they join the caller's unit of
        /// work; the caller commits or rolls it back.
        /// </summary>
        private readonly IDbTransaction trans;
        /// <summary>
        /// Supplies ApiBase and the UserName and Password read on every watch request. ApiBase is
        /// concatenated directly with obix/watchService/..., so it has to end with a slash.
        /// </summary>
        private readonly IOptions<ObixApiConfig> _obixApiConfig;

        public OntimeDeviceSubscripService(IDbConnection conn, IDbTransaction trans, IOptions<ObixApiConfig> _obixApiConfig)
        {
            this.conn = conn;
            this.trans = trans;
            this._obixApiConfig = _obixApiConfig;
        }
        /// <summary>
        /// mysql Insert
        /// </summary>
        private string InsertGenerateString(List<string> properties, string table_name)
        {
            // Builds a parameterised INSERT from parameter names. For example, ["@a","@b"] with
            // table t gives INSERT INTO t (t.a,t.b) VALUES (@a,@b);. With an empty list the two
            // Remove calls take away the parentheses instead of a trailing comma, so callers only
            // pass non-empty lists.
            StringBuilder insertQuery = new StringBuilder("INSERT INTO " + table_name + " ");

            insertQuery.Append("(");

            // Column names are the parameter names with every "@" removed, qualified with the
            // table name.
            properties.ForEach(prop => { insertQuery.Append(table_name + "." + prop.Replace("@", "") + ","); });

            // Drops the comma left after the last column before the VALUES list opens.
            insertQuery
                .Remove(insertQuery.Length - 1, 1)
                .Append(") VALUES (");

            // Placeholders keep the "@" so Dapper binds them to the matching dictionary keys of
            // each row object.
            properties.ForEach(prop => { insertQuery.Append(prop + ","); });




            // Same trailing-comma removal, this time closing the VALUES list.
            insertQuery
                .Remove(insertQuery.Length - 1, 1)
                .Append(");");

            return insertQuery.ToString();
        }

        /// <summary>
        /// 訂閱 /  取消訂閱點位
        /// </summary>
        public void MaintainOntimeDeviceSubscription(string targetTable, string mode, Dictionary<string, object> targetData, string origData = null)
        {
            //Current Data insert into
            var DataArray = new List<Dictionary<string, object>>();

            //訂閱 / 取消訂閱點位
            var deviceSubscrip = new List<DeviceSubscrip>();

            // Only the device and device_item tables are acted on. For any other table, and for
            // device inserts, updates and deletes, DataArray stays empty and the method goes
            // straight to the watch request with an empty hrefs list.
            if (targetTable == "device")
            {
                if (mode == "delete")
                {
                    // The device branch expects the key without the "@" prefix used by device_item
                    // data. If the key is absent, device_guid stays null and ToString throws
                    // NullReferenceException.
                    object device_guid = null;
                    var getdevice_guid = targetData.TryGetValue("device_guid", out device_guid);

                    var SelSql = @"SELECT device_number FROM device WHERE device_guid = @device_guid";
                    // The device number is read from the device row, so this has to run while that
                    // row still exists. If no number comes back, no subscription rows are touched.
                    var device_number = conn.QueryFirstOrDefault<string>(SelSql, new { device_guid = device_guid.ToString() }, trans);

                    if (!string.IsNullOrEmpty(device_number))
                    {
                        var deviceSql = @"DELETE FROM ontime_device_subscription WHERE device_number = @device_number";
                        // Removes every subscribed point of that device at once, whatever the
                        // point name.
                        conn.Execute(deviceSql, new { device_number = device_number }, trans);
                    }
                }

            }
            else if (targetTable == "device_item")
            {
                // Holds the live devices (deleted = 0) of the item's sub-system. Every
                // subscription change for the item is applied to each of them.
                var deviceSubscriptionData = new List<DeviceSubscrip>();

                if (mode != "delete")
                {
                    string SubDeviceSubscripSql = "SELECT building_guid, main_system_guid, sub_system_guid, device_number FROM device WHERE deleted = 0 AND sub_system_guid = @sub_system_guid";
                    object sub_system_guid = null;
                    // Insert and update read the sub-system from the "@sub_system_guid" key. If
                    // the key is missing, ToString on null throws.
                    var devsystem = targetData.TryGetValue("@sub_system_guid", out sub_system_guid);

                    deviceSubscriptionData = conn.Query<DeviceSubscrip>(SubDeviceSubscripSql, new { sub_system_guid = sub_system_guid.ToString() }).ToList();

                    // Also kept in deviceSubscrip so device numbers in the watch reply can be
                    // mapped back to building and system guids further down.
                    deviceSubscrip = deviceSubscriptionData;
                }
                else
                {
                    object device_item_guid = null;
                    // Delete identifies the item by device_item_guid, without "@". When that key
                    // is absent nothing is queried and deviceSubscriptionData stays empty.
                    var devicel = targetData.TryGetValue("device_item_guid", out device_item_guid);

                    if (devicel)
                    {
                        var devsubsSql = @"SELECT sub_system_guid FROM device_item WHERE device_item_guid = @device_item_guid";
                        // The sub-system comes from the device_item row, so the row has to be
                        // present when this runs. With no row, system_guid is null and the next
                        // query's ToString throws.
                        var system_guid = conn.QueryFirstOrDefault<string>(devsubsSql, new { device_item_guid = device_item_guid.ToString() });

                        string SubDeviceSubscripSql = "SELECT building_guid, main_system_guid, sub_system_guid, device_number FROM device WHERE deleted = 0 AND sub_system_guid = @sub_system_guid";
                        deviceSubscriptionData = conn.Query<DeviceSubscrip>(SubDeviceSubscripSql, new { sub_system_guid = system_guid.ToString() }).ToList();
                        deviceSubscrip = deviceSubscriptionData;
                    }
                }


                // Modes other than insert, update and delete make no change here and leave
                // DataArray empty.
                switch (mode)
                {

                    //訂閱
                    case "insert":
                        var dataArr = new List<Dictionary<string, object>>();
                        object points = null;

                        // The "@points" value becomes the point name of one row per live device.
                        // For example, three devices and a points value of Temp give three rows
                        // sharing the name Temp. Without the key no rows are built.
                        if (targetData.TryGetValue("@points", out points))
                        {
                            foreach (var device in deviceSubscriptionData)
                            {
                                var currentData = new Dictionary<string, object>
                            {
                                { "@building_guid",             device.building_guid },
                                { "@main_system_guid",          device.main_system_guid },
                                { "@sub_system_guid",           device.sub_system_guid },
                                { "@device_number",              device.device_number },
                                { "@name",                            points},
                            };

                                dataArr.Add(currentData);
                            }
                        }
                        // Nothing is inserted if the sub-system has no live devices or "@points" is
                        // absent.
                        if (dataArr.Count > 0)
                        {
                            // The column list comes from the first row. Every row here is built
                            // with the same five keys, so one statement fits them all.
                            var dataColumn = dataArr.First().Keys.ToList();
                            var DataInsertSql = InsertGenerateString(dataColumn, "ontime_device_subscription");
                            // Given a list, Dapper runs the statement once per dictionary, all
                            // inside trans.
                            conn.Execute(DataInsertSql, dataArr, trans);
                        }


                        // These rows, and only these, decide which hrefs are sent to the watch
                        // below.
                        DataArray = dataArr;
                        break;

                    //修改
                    case "update":
                        // origData holds the point name from before the edit. Its rows are deleted
                        // for the sub-system's devices, then the new name is inserted as in
                        // insert. If origData is null, the old rows stay and the new ones are
                        // added beside them.
                        if (origData != null)
                        {

                            //刪除的點位
                            var deletePoint = origData;

                            // Dapper expands the device_number list into the IN clause, so the
                            // delete is limited to devices of this sub-system.
                            var SubscriptionDel = @"DELETE FROM ontime_device_subscription WHERE name=@name AND device_number IN @device_number";
                            conn.Execute(SubscriptionDel, new
                            {
                                name = deletePoint,
                                device_number = deviceSubscriptionData.Select(x => x.device_number).ToList(),
                            }, trans);
                        }

                        var dataUArr = new List<Dictionary<string, object>>();
                        object Upoints = null;

                        // Rows are built the same way as in insert, from the edited "@points"
                        // value.
                        if (targetData.TryGetValue("@points", out Upoints))
                        {
                            foreach (var device in deviceSubscriptionData)
                            {
                                var currentData = new Dictionary<string, object>
                            {
                                { "@building_guid",             device.building_guid },
                                { "@main_system_guid",          device.main_system_guid },
                                { "@sub_system_guid",           device.sub_system_guid },
                                { "@device_number",              device.device_number },
                                { "@name",                       Upoints},
                            };

                                dataUArr.Add(currentData);
                            }
                        }

                        //訂閱用
                        if (dataUArr.Count > 0)
                        {
                            var dataUColumn = dataUArr.First().Keys.ToList();
                            var DataUInsertSql = InsertGenerateString(dataUColumn, "ontime_device_subscription");
                            conn.Execute(DataUInsertSql, dataUArr, trans);
                        }
                        // Only the new point name's rows go into the watch request.
                        DataArray = dataUArr;
                        break;


                    //刪除
                    case "delete":
                        object device_item_guid = null;
                        var getitem_guid = targetData.TryGetValue("device_item_guid", out device_item_guid);

                        if (getitem_guid)
                        {
                            string pointNameSql = "SELECT points FROM device_item WHERE device_item_guid = @device_item_guid";
                            // Delete reads the point name from device_item.points before removing
                            // its rows. QueryFirst throws InvalidOperationException if the item
                            // row is gone.
                            string pointName = conn.QueryFirst<string>(pointNameSql, new { device_item_guid = device_item_guid.ToString() });


                            var subscriptionDelSql = @"DELETE FROM ontime_device_subscription WHERE name=@name AND device_number IN @device_number";
                            conn.Execute(subscriptionDelSql, new
                            {
                                name = pointName,
                                device_number = deviceSubscriptionData.Select(x => x.device_number).ToList(),
                            }, trans);

                        }
                        // Delete leaves DataArray empty, so the watch request that follows carries
                        // no hrefs.
                        break;

                }
            }







            // 訂閱 obix server 
            string obixPath = " <uri val='/obix/config/Arena/{0}/{1}/{2}/out/' />";
            // Builds one href per subscription row; they are concatenated into the request body
            // below.
            var obixParam = new List<string>();

            foreach (var rowdata in DataArray)
            {
                var devicePoint = new List<string>();

                // 拿訂閱參數
                object devnumbase = null;
                var getsubdevice = rowdata.TryGetValue("@device_number", out devnumbase);

                // Worked example with device number A_HSC_FCUFan_1_SpaceTemp and point Temp. The
                // tokens A, HSC, FCUFan, 1, SpaceTemp become A, HSC, FCUFan, $31, SpaceTemp, and
                // the last one is dropped. The href is then
                // /obix/config/Arena/A/HSC/FCUFan/$31/A_HSC_FCUFan_1_SpaceTemp/Temp/out/.
                string[] newdev = devnumbase.ToString().Split("_");
                // Only the first character of each token is tested. An empty token, as from a
                // doubled or trailing underscore, makes token[0] throw IndexOutOfRangeException.
                foreach (var token in newdev)
                {
                    // 判斷字串首字是否為數字，有的話加上 $3
                    if (token[0].ToString().All(char.IsDigit))
                    {
                        devicePoint.Add("$3" + token);
                    }
                    else
                    {
                        devicePoint.Add(token);
                    }
                }
                // The last token is always dropped, so a device number with no underscore leaves
                // an empty folder path.
                devicePoint.RemoveAt(devicePoint.Count() - 1);

                object pointname = null;
                var getpointname = rowdata.TryGetValue("@name", out pointname);
                // The slots are the folder path, the full device number and the point name.
                // obixPath starts with a space, so that space separates the hrefs when they are
                // joined.
                obixParam.Add(string.Format(obixPath, string.Join('/', devicePoint), devnumbase.ToString(), pointname.ToString()));

            }
            // 自動取得驗證資訊
            EDFunction _ed = new EDFunction();
            // The configured UserName and Password are passed through _ed.AESDecrypt before use,
            // on every call.
            string userName = _ed.AESDecrypt(_obixApiConfig.Value.UserName);
            string password = _ed.AESDecrypt(_obixApiConfig.Value.Password);
            // This is the Basic authentication value: base64 of "user:password" encoded as
            // ISO-8859-1, so characters outside that set become "?".
            string quanoRaAuth = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(userName + ":" + password));

            string configsSql = "SELECT * FROM variable WHERE deleted = 0 AND system_type = @system_type AND system_key = @system_key";

            // The watch id comes from the variable row with system_type obixConfig and system_key
            // watch_id, where deleted = 0. Without that row, configs is null and building the URL
            // throws NullReferenceException.
            Variable configs = conn.QueryFirstOrDefault<Variable>(configsSql,
            new
            {
                system_type = "obixConfig",
                system_key = "watch_id",
            });

            // Posts to the add endpoint of that watch: ApiBase + "obix/watchService/watch" + id +
            // "/add/".
            HttpWebRequest subobixReq = (HttpWebRequest)WebRequest.Create(_obixApiConfig.Value.ApiBase + "obix/watchService/watch" + configs.system_value + "/add/");


            subobixReq.Method = "POST";
            subobixReq.Headers.Add("Authorization", "Basic " + quanoRaAuth);
            // The Authorization header is set by hand above, so the credentials go with the first
            // request.
            subobixReq.PreAuthenticate = true;

            // The oBIX WatchIn body, whose hrefs list holds the uri elements built above.
            string requestBody = @"<obj is='obix: WatchIn'>
                                                <list names = 'hrefs'>
                                                    " + string.Join(null, obixParam) + @"
                                                </list>
                                            </obj>";

            byte[] requestBodyBytes = Encoding.UTF8.GetBytes(requestBody);
            // The body has to be written and the stream closed before GetResponse is called.
            using (Stream stream = subobixReq.GetRequestStream())
            {
                stream.Write(requestBodyBytes, 0, requestBodyBytes.Length);
            }

            // GetResponse throws WebException on a non-success HTTP status. Disposing the response
            // releases its stream and connection.
            using HttpWebResponse response = (HttpWebResponse)subobixReq.GetResponse();
            // Reads the whole reply into a string. It has to be well-formed XML, or LoadXml throws
            // XmlException.
            var result = new StreamReader(response.GetResponseStream()).ReadToEnd();

            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(result);
            // Newtonsoft turns the root element into a property named after it and attributes into
            // "@"-prefixed properties. That is why the checks below look for err and obj and read
            // "@display" and "@href".
            var xmlString = Newtonsoft.Json.JsonConvert.SerializeXmlNode(doc);
            var json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(xmlString);

            // error
            if (json.ContainsKey("err"))
            {
                // An oBIX err reply is reported as NotImplementedException with this message, so
                // callers that handle failures have to catch that type.
                throw new NotImplementedException("設備點位訂閱失敗");
            }

            // 有訂閱
            if (json.ContainsKey("obj"))
            {
                // Collects raw-data rows for the real and bool points in the reply's list; other
                // element kinds are ignored.
                var obixData = new List<Dictionary<string, object>>();

                // Under XML-to-JSON, one child comes back as an object rather than an array, so
                // a lone object is wrapped in an array before the points are read.
                var obixObjData = json["obj"]["list"];

                // Real Type
                if (obixObjData["real"] != null && obixObjData["real"].HasValues)
                {
                    // Real points are stored with is_bool 0.
                    foreach (var obixData1 in obixObjData["real"] is JArray ? obixObjData["real"] : new JArray(obixObjData["real"]))
                    {
                        // 點位訂閱值的處理
                        var getValue = ((JValue)obixData1["@display"]).ToString().Split();
                        // The value is the first whitespace-separated word of the display text.
                        // For example, a display of "23.5 °C" gives "23.5".
                        string PointValue = getValue[0];

                        // 點位訂閱位置的處理
                        string hrefValue = ((JValue)obixData1["@href"]).ToString();
                        string[] hrefs = hrefValue.Split("/");

                        int HrefOutIndex = 0;
                        int HrefOutTrueIndex = 0;

                        // Finds the index of the "out" segment. The loop keeps overwriting, so the
                        // last "out" wins.
                        foreach (var hrefvalue in hrefs)
                        {
                            if (hrefvalue == "out")
                            {
                                HrefOutTrueIndex = HrefOutIndex;
                            }
                            HrefOutIndex++;
                        }
                        // The device number and point name are the two segments before "out".
                        // Splitting the example href gives "", obix, config, Arena, A, HSC,
                        // FCUFan, $31, A_HSC_FCUFan_1_SpaceTemp, Temp, out, "". So "out" is at 10,
                        // the device number at 8 and the name at 9. An href without "out" leaves
                        // the index at 0, and hrefs[-2] throws.
                        string device_number = hrefs[HrefOutTrueIndex - 2];
                        var target_pathname = hrefs[HrefOutTrueIndex - 1];




                        // Takes the location guids from deviceSubscrip. A device number not found
                        // there yields null, and building the row throws NullReferenceException.
                        var getTarget_location = deviceSubscrip.Where(x => x.device_number == device_number).FirstOrDefault();

                        var currentData = new Dictionary<string, object>
                        {
                            { "@building_guid",             getTarget_location.building_guid },
                            { "@main_system_guid",          getTarget_location.main_system_guid },
                            { "@sub_system_guid",           getTarget_location.sub_system_guid },
                            { "@device_number",              device_number},                    // ex.A_HSC_FCUFan_1_SpaceTemp
                            { "@name",                      target_pathname },
                            { "@value",                     PointValue },
                            { "@is_bool", 0 },
                        };

                        obixData.Add(currentData);

                    }
                }


                // Boolean Type
                if (obixObjData["bool"] != null && obixObjData["bool"].HasValues)
                {
                    // Bool points are parsed the same way and stored with is_bool 1.
                    foreach (var obixData2 in obixObjData["bool"] is JArray ? obixObjData["bool"] : new JArray(obixObjData["bool"]))
                    {
                        // 點位訂閱值的處理
                        var getValue = ((JValue)obixData2["@display"]).ToString().Split();
                        string PointValue = getValue[0];

                        // 點位訂閱位置的處理
                        string hrefValue = ((JValue)obixData2["@href"]).ToString();
                        string[] hrefs = hrefValue.Split("/");

                        int HrefOutIndex = 0;
                        int HrefOutTrueIndex = 0;

                        // device_number
                        foreach (var hrefvalue in hrefs)
                        {
                            if (hrefvalue == "out")
                            {
                                HrefOutTrueIndex = HrefOutIndex;
                            }
                            HrefOutIndex++;
                        }
                        string device_number = hrefs[HrefOutTrueIndex - 2];


                        var target_pathname = hrefs[HrefOutTrueIndex - 1];




                        // The lookup is the same as for real points, so a bool point from an
                        // unknown device throws just the same.
                        var getTarget_location = deviceSubscrip.Where(x => x.device_number == device_number).FirstOrDefault();

                        var currentData = new Dictionary<string, object>
                        {
                            { "@building_guid",             getTarget_location.building_guid },
                            { "@main_system_guid",          getTarget_location.main_system_guid },
                            { "@sub_system_guid",           getTarget_location.sub_system_guid },
                            { "@device_number",              device_number},                                    // ex.A_HSC_FCUFan_1_SpaceTemp
                            { "@name",                      target_pathname },
                            { "@value",                     PointValue },
                            { "@is_bool", 1 },
                        };


                        obixData.Add(currentData);

                    }
                }





                // ON DUPLICATE KEY UPDATE is MySQL syntax. A row that collides with an existing
                // unique key has only its value and is_bool overwritten.
                if (obixData.Count() > 0)
                {
                    try
                    {
                        // write back to 資料層
                        string addRawdataSql = @"INSERT INTO ontime_device_rawdata (building_guid, main_system_guid, sub_system_guid, device_number, name, value, is_bool) VALUES(@building_guid, @main_system_guid, @sub_system_guid, @device_number, @name, @value, @is_bool)
                                                    ON DUPLICATE KEY UPDATE value=@value, is_bool = @is_bool";
                        // Runs once per dictionary. Unlike the subscription writes, trans is not
                        // passed here.
                        conn.Execute(addRawdataSql, obixData);

                    }
                    catch (Exception ex)
                    {
                        // Any database failure is rethrown as NotImplementedException, with this
                        // message and the original exception as the inner exception.
                        throw new NotImplementedException("新增設備點位原始資料失敗", ex);
                    }
                }
            }
        }

        /// <summary>
        /// multi insert subscription in device
        /// 多點位訂閱
        /// </summary>
        public void MaintainMutiOntimeDeviceSubscription(string targetTable, List<Dictionary<string, object>> targetDataList)
        {
             
            // Only the device table is handled. For any other table the method returns without
            // touching the database or the watch.
            if ( targetTable == "device" )
            {
                var points = new List<string>();
                //SQL
                string DevicepointsSql = @"SELECT points FROM device_item WHERE deleted = 0 AND sub_system_guid = @sub_system_guid";
                object sub_system_guid = null;
                // The sub-system is read from the first entry only, so every entry is subscribed
                // to that sub-system's points. An empty list makes First throw
                // InvalidOperationException.
                var getdevsytem = targetDataList.First().TryGetValue("@sub_system_guid", out sub_system_guid);
                // Gets the points of all live device items in that sub-system, one string per
                // item.
                points = conn.Query<string>(DevicepointsSql, new { sub_system_guid = sub_system_guid.ToString() }).ToList();

                var dataArr = new List<Dictionary<string, object>>();
                var deviceSubscript = new List<DeviceSubscrip>();
                // Builds one row per device and point: two devices and three points give six rows.
                foreach (var targetData in targetDataList)
                {
                    object device_number = null;
                    var getdevice_number = targetData.TryGetValue("@device_number", out device_number);
                    // Entries without "@device_number" are skipped. For the others, a missing guid
                    // key leaves a null, and ToString below throws.
                    if (getdevice_number)
                    {
                        object building_guid = null;
                        var getbuilding_guid = targetData.TryGetValue("@building_guid", out building_guid);

                        object main_system_guid = null;
                        var getmainsystem = targetData.TryGetValue("@main_system_guid", out main_system_guid);

                        object sub_sys_guid = null;
                        var getsubsystem = targetData.TryGetValue("@sub_system_guid", out sub_sys_guid);


                        foreach (var point in points)
                        {
                            var currentData = new Dictionary<string, object>
                            {
                                { "@building_guid",             building_guid },
                                { "@main_system_guid",          main_system_guid },
                                { "@sub_system_guid",           sub_sys_guid },
                                { "@device_number",             device_number },
                                { "@name",                      point },
                            };

                            dataArr.Add(currentData);

                            var deviceSubscripdata = new DeviceSubscrip()
                            {
                                building_guid = building_guid.ToString(),
                                main_system_guid = main_system_guid.ToString(),
                                sub_system_guid = sub_sys_guid.ToString(),
                                device_number = device_number.ToString()
                            };


                            // This is added once per point, so each device appears several times.
                            // The reply lookup takes the first copy, and all copies are equal.
                            deviceSubscript.Add(deviceSubscripdata);
                        }
                    }


                }
                // If no row was built, because there were no points or no entry had a device
                // number, First throws InvalidOperationException. That happens before the insert
                // and before any HTTP call.
                var dataColumn = dataArr.First().Keys.ToList();
                var DataInsertSql = InsertGenerateString(dataColumn, "ontime_device_subscription");
                // Inserted inside trans, once per row.
                conn.Execute(DataInsertSql, dataArr, trans);

                // 訂閱 obix server 
                string obixPath = " <uri val='/obix/config/Arena/{0}/{1}/{2}/out/' />";
                var obixParam = new List<string>();

                // Hrefs are built exactly as in MaintainOntimeDeviceSubscription; see the worked
                // example there.
                foreach (var rowdata in dataArr)
                {
                    var devicePoint = new List<string>();

                    // 拿訂閱參數
                    object devnumber = null;
                    var getsubdev = rowdata.TryGetValue("@device_number", out devnumber);

                    string[] newdev = devnumber.ToString().Split("_");
                    // An empty token makes token[0] throw. The last token is dropped below, as in
                    // the single-item method.
                    foreach (var token in newdev)
                    {
                        // 判斷字串首字是否為數字，有的話加上 $3
                        if (token[0].ToString().All(char.IsDigit))
                        {
                            devicePoint.Add("$3" + token);
                        }
                        else
                        {
                            devicePoint.Add(token);
                        }
                    }
                    devicePoint.RemoveAt(devicePoint.Count() - 1);

                    object pointname = null;
                    var getpointname = rowdata.TryGetValue("@name", out pointname);
                    // Adds one href per device and point, so the six rows above give six hrefs.
                    obixParam.Add(string.Format(obixPath, string.Join('/', devicePoint), devnumber.ToString(), pointname.ToString()));

                }
                // 自動取得驗證資訊
                EDFunction _ed = new EDFunction();
                // Credentials, watch id and request are handled as in the single-item method.
                string userName = _ed.AESDecrypt(_obixApiConfig.Value.UserName);
                string password = _ed.AESDecrypt(_obixApiConfig.Value.Password);
                string quanoRaAuth = Convert.ToBase64String(Encoding.GetEncoding("ISO-8859-1").GetBytes(userName + ":" + password));

                string configsSql = "SELECT * FROM variable WHERE deleted = 0 AND system_type = @system_type AND system_key = @system_key";

                // A missing obixConfig / watch_id row leaves configs null, and the URL line below
                // throws.
                Variable configs = conn.QueryFirstOrDefault<Variable>(configsSql,
                new
                {
                    system_type = "obixConfig",
                    system_key = "watch_id",
                });

                HttpWebRequest subobixReq = (HttpWebRequest)WebRequest.Create(_obixApiConfig.Value.ApiBase + "obix/watchService/watch" + configs.system_value + "/add/");


                subobixReq.Method = "POST";
                subobixReq.Headers.Add("Authorization", "Basic " + quanoRaAuth);
                subobixReq.PreAuthenticate = true;

                string requestBody = @"<obj is='obix: WatchIn'>
                                                <list names = 'hrefs'>
                                                    " + string.Join(null, obixParam) + @"
                                                </list>
                                            </obj>";

                byte[] requestBodyBytes = Encoding.UTF8.GetBytes(requestBody);
                // The body has to be written and the stream closed before GetResponse is called.
                using (Stream stream = subobixReq.GetRequestStream())
                {
                    stream.Write(requestBodyBytes, 0, requestBodyBytes.Length);
                }

                using HttpWebResponse response = (HttpWebResponse)subobixReq.GetResponse();
                // The reply has to be well-formed XML, or LoadXml throws XmlException.
                var result = new StreamReader(response.GetResponseStream()).ReadToEnd();

                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(result);
                var xmlString = Newtonsoft.Json.JsonConvert.SerializeXmlNode(doc);
                // The "@"-prefixed attribute names read below come from Newtonsoft's XML
                // conversion.
                var json = (JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(xmlString);

                // error
                if (json.ContainsKey("err"))
                {
                    // An oBIX err reply surfaces as NotImplementedException, the same as in the
                    // single-item method.
                    throw new NotImplementedException("設備點位訂閱失敗");
                }

                // 有訂閱
                if (json.ContainsKey("obj"))
                {
                    // Collects raw-data rows for the real and bool points in the reply.
                    var obixData = new List<Dictionary<string, object>>();

                    // Same reply handling as the single-item method, including the wrapping of a
                    // single element that comes back as an object.
                    var obixObjData = json["obj"]["list"];

                    // Real Type
                    if (obixObjData["real"] != null && obixObjData["real"].HasValues)
                    {
                        // Real points are stored with is_bool 0.
                        foreach (var obixData1 in obixObjData["real"] is JArray ? obixObjData["real"] : new JArray(obixObjData["real"]))
                        {
                            // 點位訂閱值的處理
                            var getValue = ((JValue)obixData1["@display"]).ToString().Split();
                            // The value is the first whitespace-separated word of the display
                            // text.
                            string PointValue = getValue[0];

                            // 點位訂閱位置的處理
                            string hrefValue = ((JValue)obixData1["@href"]).ToString();
                            string[] hrefs = hrefValue.Split("/");

                            int HrefOutIndex = 0;
                            int HrefOutTrueIndex = 0;

                            foreach (var hrefvalue in hrefs)
                            {
                                if (hrefvalue == "out")
                                {
                                    HrefOutTrueIndex = HrefOutIndex;
                                }
                                HrefOutIndex++;
                            }
                            // The device number and point name are the two segments before the
                            // last "out". An href without "out" makes hrefs[-2] throw.
                            string device_number = hrefs[HrefOutTrueIndex - 2];
                            var target_pathname = hrefs[HrefOutTrueIndex - 1];




                            // Matches against deviceSubscript, which is built only from the
                            // entries passed in. A device number not among them yields null and
                            // throws on the next line.
                            var getTarget_location = deviceSubscript.Where(x => x.device_number == device_number).FirstOrDefault();

                            var currentData = new Dictionary<string, object>
                        {
                            { "@building_guid",             getTarget_location.building_guid },
                            { "@main_system_guid",          getTarget_location.main_system_guid },
                            { "@sub_system_guid",           getTarget_location.sub_system_guid },
                            { "@device_number",              device_number},                    // ex.A_HSC_FCUFan_1_SpaceTemp
                            { "@name",                      target_pathname },
                            { "@value",                     PointValue },
                            { "@is_bool", 0 },
                        };

                            obixData.Add(currentData);

                        }
                    }


                    // Boolean Type
                    if (obixObjData["bool"] != null && obixObjData["bool"].HasValues)
                    {
                        // Bool points are parsed the same way and stored with is_bool 1.
                        foreach (var obixData2 in obixObjData["bool"] is JArray ? obixObjData["bool"] : new JArray(obixObjData["bool"]))
                        {
                            // 點位訂閱值的處理
                            var getValue = ((JValue)obixData2["@display"]).ToString().Split();
                            string PointValue = getValue[0];

                            // 點位訂閱位置的處理
                            string hrefValue = ((JValue)obixData2["@href"]).ToString();
                            string[] hrefs = hrefValue.Split("/");

                            int HrefOutIndex = 0;
                            int HrefOutTrueIndex = 0;

                            // device_number
                            foreach (var hrefvalue in hrefs)
                            {
                                if (hrefvalue == "out")
                                {
                                    HrefOutTrueIndex = HrefOutIndex;
                                }
                                HrefOutIndex++;
                            }
                            // Same index arithmetic as for real points, two segments before "out".
                            string device_number = hrefs[HrefOutTrueIndex - 2];


                            var target_pathname = hrefs[HrefOutTrueIndex - 1];




                            var getTarget_location = deviceSubscript.Where(x => x.device_number == device_number).FirstOrDefault();

                            var currentData = new Dictionary<string, object>
                        {
                            { "@building_guid",             getTarget_location.building_guid },
                            { "@main_system_guid",          getTarget_location.main_system_guid },
                            { "@sub_system_guid",           getTarget_location.sub_system_guid },
                            { "@device_number",              device_number},                                    // ex.A_HSC_FCUFan_1_SpaceTemp
                            { "@name",                      target_pathname },
                            { "@value",                     PointValue },
                            { "@is_bool", 1 },
                        };


                            obixData.Add(currentData);

                        }
                    }





                    // Upserts the collected values. Existing keys only get value and is_bool
                    // replaced, and trans is not passed.
                    if (obixData.Count() > 0)
                    {
                        try
                        {
                            // write back to 資料層
                            string addRawdataSql = @"INSERT INTO ontime_device_rawdata (building_guid, main_system_guid, sub_system_guid, device_number, name, value, is_bool) VALUES(@building_guid, @main_system_guid, @sub_system_guid, @device_number, @name, @value, @is_bool)
                                                    ON DUPLICATE KEY UPDATE value=@value, is_bool = @is_bool";
                            conn.Execute(addRawdataSql, obixData);

                        }
                        catch (Exception ex)
                        {
                            // The database failure is wrapped as NotImplementedException with the
                            // original exception kept as the inner exception.
                            throw new NotImplementedException("新增設備點位原始資料失敗", ex);
                        }
                    }
                }
            }
        }
    }
}
