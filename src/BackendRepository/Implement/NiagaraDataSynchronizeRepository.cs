/*
 * Copies tag and point lists read from Niagara into two staging tables, then reconciles the
 * device, device_item, device_kind, building_menu and sub_system_floor tables against them. The
 * two import methods create their staging table if it is missing, clear one building's rows and
 * write the new rows in one batched command. Each comparison method reads the staging tables as
 * last written and inserts rows found only there. It then sets is_link to 0 on existing rows that
 * lost their staged match. Each batch suffixes parameter names with a per-row index, so one
 * parameter set serves all statements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Repository.BackendRepository.Interface;
using Dapper;
using Repository.Models;
using Repository.Helper;
using System.Transactions;

namespace Repository.BackendRepository.Implement
{
    public class NiagaraDataSynchronizeRepository : BackendRepository, INiagaraDataSynchronizeRepository
    {
        public NiagaraDataSynchronizeRepository(IDatabaseHelper databaseHelper) : base(databaseHelper)
        {
        }

        /// <summary>
        /// Expects tag names of exactly eight underscore-separated segments; null, empty and other
        /// tags are skipped without error. Example: a_b_c_d_e_f_g_h is stored with area a, building
        /// b, system c, name d, floor e, master f, last name g and serial h. Its display name comes
        /// from the first list entry with that tag.
        /// </summary>
        public async Task InsertNiagaraTagList(List<Device_value> ds, string building)
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    // The table is created on first use, so the comparison methods can always
                    // query it; id auto-increments and is_used defaults to 0.
                    string sql = @" CREATE TABLE IF NOT EXISTS `import_niagara_tag` (
                                 `id` int(11) NOT NULL AUTO_INCREMENT,
                                 `db_tags` varchar(50) DEFAULT NULL,
                                 `niagara_tags` varchar(50) DEFAULT NULL,
                                 `device_area_tag` varchar(50) DEFAULT NULL,
                                 `device_building_tag` varchar(50) DEFAULT NULL,
                                 `device_system_tag` varchar(50) DEFAULT NULL,
                                 `device_name_tag` varchar(50) DEFAULT NULL,
                                 `device_floor_tag` varchar(50) DEFAULT NULL,
                                 `device_master_tag` varchar(50) DEFAULT NULL,
                                 `device_last_name_tag` varchar(50) DEFAULT NULL,
                                 `device_serial_tag` varchar(50) DEFAULT NULL,
                                 `device_full_name` varchar(50) DEFAULT NULL,
                                 `atDateTime` datetime(1) DEFAULT NULL,
                                 `is_used` smallint(1) DEFAULT 0,
                                 PRIMARY KEY (`id`)
                               ) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_unicode_ci;";
                    await conn.ExecuteAsync(sql);
                    // Only rows whose building column equals the argument are removed, while new
                    // rows take their building from the tag's second segment. A re-import
                    // therefore replaces earlier rows only when the two agree, and other
                    // buildings' rows stay for the comparison methods.
                    sql = "delete from import_niagara_tag where device_building_tag = @Building";
                    await conn.ExecuteAsync(sql, new { Building = building });

                    // Duplicate tag names collapse to one row, so each tag is inserted at most
                    // once, with the display name of its first entry.
                    var NiagaraTags = ds.GroupBy(x => new
                    {
                        x.tag_name
                    }).Select(x => new Device_value()
                    {
                        tag_name = x.Key.tag_name,
                        displayName = x.First().displayName
                    });

                    StringBuilder sb = new StringBuilder();
                    DynamicParameters parameters = new DynamicParameters();
                    // index advances only for accepted tags, so the third accepted tag binds
                    // @niagara_tags2, @device_area_tag2 and so on.
                    int index = 0;
                    foreach (Device_value data in NiagaraTags)
                    {
                        if (!string.IsNullOrEmpty(data.tag_name))
                        {
                            string[] nameTag = data.tag_name.Split('_');
                            if (nameTag.Length == 8)
                            {
                                // atDateTime comes from the database clock rather than a
                                // parameter; is_used and db_tags keep their column defaults.
                                sb.Append($@" insert import_niagara_tag(niagara_tags, device_area_tag, device_building_tag, device_system_tag,
                                    device_name_tag, device_floor_tag, device_master_tag, device_last_name_tag, device_serial_tag, device_full_name, atDateTime) values(@niagara_tags{index}, @device_area_tag{index}, @device_building_tag{index}, @device_system_tag{index}, @device_name_tag{index}, @device_floor_tag{index}, @device_master_tag{index}, @device_last_name_tag{index}, @device_serial_tag{index}, @device_full_name{index}, now());");
                                parameters.Add("niagara_tags" + index, data.tag_name);
                                parameters.Add("device_area_tag" + index, nameTag[0]);
                                parameters.Add("device_building_tag" + index, nameTag[1]);
                                parameters.Add("device_system_tag" + index, nameTag[2]);
                                parameters.Add("device_name_tag" + index, nameTag[3]);
                                parameters.Add("device_floor_tag" + index, nameTag[4]);
                                parameters.Add("device_master_tag" + index, nameTag[5]);
                                parameters.Add("device_last_name_tag" + index, nameTag[6]);
                                parameters.Add("device_serial_tag" + index, nameTag[7]);
                                parameters.Add("device_full_name" + index, data.displayName);
                                index++;
                            }
                        }
                    }
                    // With no accepted tag the batch is empty and no insert is sent, which leaves
                    // the building's rows deleted.
                    if (sb.Length > 0)
                    {
                        await conn.ExecuteAsync(sb.ToString(), parameters);
                        sb.Clear();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Every list entry becomes one staging row with no grouping or filtering, so duplicate
        /// entries stay duplicated; check_status is not written and keeps its default.
        /// </summary>
        public async Task InsertItemFromNiagara(List<ImpNiaItem> ds, string building)
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    string sql = @"CREATE TABLE IF NOT EXISTS `import_niagara_item` (
                              `id` int(11) NOT NULL AUTO_INCREMENT,
                              `device_area_tag` varchar(50) DEFAULT NULL,
                              `device_building_tag` varchar(50) DEFAULT NULL,
                              `device_system_tag` varchar(50) DEFAULT NULL,
                              `device_name_tag` varchar(50) DEFAULT NULL,
                              `device_point_name` varchar(50) DEFAULT NULL,
                              `check_status` varchar(50) DEFAULT NULL,
                              `parent_path` varchar(50) DEFAULT NULL,
                              `full_name` varchar(50) DEFAULT NULL,
                              PRIMARY KEY (`id`)
                            ) ENGINE=InnoDB AUTO_INCREMENT=59 DEFAULT CHARSET=utf8mb4 COLLATE=utf8mb4_unicode_ci;";
                    await conn.ExecuteAsync(sql);
                    // As in the tag import, only the given building's rows are cleared, while the
                    // new rows' building comes from each item's own device_building_tag.
                    sql = "delete from import_niagara_item where device_building_tag = @Building";
                    await conn.ExecuteAsync(sql, new { Building = building });

                    StringBuilder sb = new StringBuilder();
                    DynamicParameters parameters = new DynamicParameters();
                    int index = 0;
                    // Suffixes follow list position, so entry 0 binds @device_area_tag0 and entry
                    // 5 binds @device_area_tag5.
                    foreach (ImpNiaItem data in ds)
                    {
                        // Fields are bound as given, including full_name and parent_path, which
                        // the item comparison later copies into device_item.
                        sb.Append($@" insert import_niagara_item(device_area_tag, device_building_tag, device_system_tag, device_name_tag, device_point_name, parent_path, full_name)
                                        values(@device_area_tag{index}, @device_building_tag{index}, @device_system_tag{index}, @device_name_tag{index}, @device_point_name{index}, @parent_path{index}, @full_name{index});");
                        parameters.Add("device_area_tag" + index, data.device_area_tag);
                        parameters.Add("device_building_tag" + index, data.device_building_tag);
                        parameters.Add("device_system_tag" + index, data.device_system_tag);
                        parameters.Add("device_name_tag" + index, data.device_name_tag);
                        parameters.Add("device_point_name" + index, data.device_point_name);
                        parameters.Add("parent_path" + index, data.parent_path);
                        parameters.Add("full_name" + index, data.full_name);
                        index++;
                    }
                    // An empty list sends no insert, leaving the building's rows deleted.
                    if (sb.Length > 0)
                    {
                        await conn.ExecuteAsync(sb.ToString(), parameters);
                        sb.Clear();
                    }
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Creates a device for each staged tag whose name matches no device_number. Adds a
        /// device_kind for each new building, system and name combination that has none. Finally
        /// unlinks devices whose number is no longer staged.
        /// </summary>
        public async Task DeviceComparison()
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();

                    StringBuilder sb2 = new StringBuilder();

                    // The left join with the IS NULL filter keeps only staged tags that have no
                    // device, so tags already matched by number are not inserted again.
                    sb.Append(@" SELECT m.*
                               FROM import_niagara_tag m
                               LEFT JOIN device d
                               ON m.niagara_tags = d.device_number
                               WHERE d.device_number IS NULL");
                    IEnumerable<NiagaraTags> niagaraTags = await conn.QueryAsync<NiagaraTags>(sb.ToString());
                    var niagara = niagaraTags.ToList();

                    sb.Clear();
                    // With no unmatched tags the insert phase is skipped, but the unlink update
                    // below still runs.
                    if (niagara.Count > 0)
                    {
                        // Distinct building, system and name combinations of the new tags; each is
                        // checked against device_kind once below.
                        var NiagaraTags = niagara.GroupBy(x => new
                        {
                            x.device_building_tag,
                            x.device_system_tag,
                            x.device_name_tag
                        }).Select(x => new Device_item8()
                        {
                            device_building_tag = x.Key.device_building_tag,
                            device_system_tag = x.Key.device_system_tag,
                            device_name_tag = x.Key.device_name_tag
                        });

                        DynamicParameters deviceParameters = new DynamicParameters();
                        int index = 0;
                        // Rows are not grouped here, so each unmatched staged row yields one
                        // device. The system tag parameter is bound twice and also fills
                        // device_system_category_layer3.
                        foreach (var data in niagara)
                        {
                            sb.Append($@" insert device(device_guid, deleted, status, priority, is_link, device_area_tag, 
                                    device_building_tag, device_system_tag, device_name_tag, full_name, device_floor_tag, device_master, 
                                    device_last_name, device_serial_tag, device_number, device_system_category_layer3, created_at, updated_at)
                                values(uuid(), 0, 1, 0, 1, @device_area_tag{index}, @device_building_tag{index}, @device_system_tag{index}, @device_name_tag{index}, @full_name{index}, @device_floor_tag{index}, @device_master{index}, @device_last_name{index}, @device_serial_tag{index}, @device_number{index}, @device_system_tag{index}, now(), now() );");
                            deviceParameters.Add("device_area_tag" + index, data.device_area_tag);
                            deviceParameters.Add("device_building_tag" + index, data.device_building_tag);
                            deviceParameters.Add("device_system_tag" + index, data.device_system_tag);
                            deviceParameters.Add("device_name_tag" + index, data.device_name_tag);
                            deviceParameters.Add("full_name" + index, data.device_full_name);
                            deviceParameters.Add("device_floor_tag" + index, data.device_floor_tag);
                            deviceParameters.Add("device_master" + index, data.device_master_tag);
                            deviceParameters.Add("device_last_name" + index, data.device_last_name_tag);
                            deviceParameters.Add("device_serial_tag" + index, data.device_serial_tag);
                            // device_number receives the whole tag name, which is the value the
                            // select above and the unlink update below match on.
                            deviceParameters.Add("device_number" + index, data.niagara_tags);
                            index++;
                        }

                        // kindIndex advances only when a combination is queued, so kind parameters
                        // stay numbered 0, 1, 2 without gaps.
                        DynamicParameters kindParameters = new DynamicParameters();
                        int kindIndex = 0;
                        foreach (var data in NiagaraTags)
                        {
                            StringBuilder sb3 = new StringBuilder();
                            sb3.Append("select * from device_kind where device_building_tag = @device_building_tag and device_system_tag = @device_system_tag and device_name_tag = @device_name_tag");

                            // All lookups run before any insert is sent, so a combination is
                            // judged only against device_kind rows that already existed. Grouping
                            // keeps each combination from being queued twice.
                            IEnumerable<device_kind> device_kinds = await conn.QueryAsync<device_kind>(sb3.ToString(), new { data.device_building_tag, data.device_system_tag, data.device_name_tag });
                            var device_kind = device_kinds.ToList();

                            if (device_kind.Count == 0)
                            {
                                sb2.Append($@"INSERT device_kind (device_kind_guid, device_building_tag, device_system_tag, device_name_tag, 
                                        device_normal_flashing, device_close_flashing, device_error_flashing, device_error_independent, 
                                        created_by, created_at)
                                        VALUES (uuid(), @device_building_tag{kindIndex}, @device_system_tag{kindIndex}, @device_name_tag{kindIndex}, 0, 0, 1, 0, 'B43E3CA7-96DD-4FC7-B6E6-974ACC3B0878', now());");
                                kindParameters.Add("device_building_tag" + kindIndex, data.device_building_tag);
                                kindParameters.Add("device_system_tag" + kindIndex, data.device_system_tag);
                                kindParameters.Add("device_name_tag" + kindIndex, data.device_name_tag);
                                kindIndex++;
                            }
                        }

                        // sb is always non-empty here, because every unmatched row appended a
                        // statement. The kind batch therefore runs right after the device batch
                        // whenever something was new.
                        if (sb.Length > 0)
                        {
                            await conn.ExecuteAsync(sb.ToString(), deviceParameters);
                            if (sb2.Length > 0)
                            {
                                await conn.ExecuteAsync(sb2.ToString(), kindParameters);
                            }
                            sb.Clear();
                            sb2.Clear();
                        }
                    }
                    
                    // Runs even when nothing was inserted. SQL_SAFE_UPDATES is turned off for the
                    // session so MySQL accepts this update, whose filter is not on a key. The join
                    // spans every building in the staging table, so a device is unlinked only when
                    // its number is missing from all staged tags.
                    sb.Append(@" SET SQL_SAFE_UPDATES = 0;
                              UPDATE device d LEFT JOIN import_niagara_tag m ON d.device_number = m.niagara_tags
                              SET d.is_link = 0
                              WHERE m.niagara_tags IS NULL");
                    await conn.ExecuteAsync(sb.ToString());


                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Adds a device_item for each staged point with no item of the same system tag, name tag
        /// and point name. Then it unlinks items that lost their staged point and hides their
        /// history. Building is not part of either match, so a point staged in one building counts
        /// for every building sharing those tags.
        /// </summary>
        public async Task DeviceItemComparison()
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(@" SELECT m.*
                              FROM import_niagara_item m
                              LEFT JOIN device_item d
                              ON m.device_system_tag = d.device_system_tag and m.device_name_tag = d.device_name_tag and m.device_point_name = d.points
                              WHERE d.points IS NULL");
                    IEnumerable<NiagaraTagsForItem> niagaraTags = await conn.QueryAsync<NiagaraTagsForItem>(sb.ToString());
                    var niagara = niagaraTags.ToList();

                    sb.Clear();
                    if (niagara.Count > 0)
                    {
                        DynamicParameters parameters = new DynamicParameters();
                        int index = 0;
                        foreach (var data in niagara)
                        {
                            // Point names ER, AL and ST mark controllable points, and ER and ST
                            // also mark boolean points; any other name gets 0 for both. Example:
                            // AL gives is_controll 1 and is_bool 0.
                            int is_controll = 0;
                            int is_bool = 0;
                            if(data.device_point_name == "ER" || data.device_point_name == "AL" || data.device_point_name == "ST")
                            {
                                is_controll = 1;
                            }
                            if (data.device_point_name == "ER" || data.device_point_name == "ST")
                            {
                                is_bool = 1;
                            }
                            // The two flags are ints 0 or 1 joined into the SQL text, while text
                            // values go through indexed parameters. New items are shown, linked
                            // and have history on, but stay off the riser diagram.
                            sb.Append($@"insert device_item(deleted, points, is_show, is_show_riserDiagram, is_controll, is_bool, is_link, is_show_history, 
                                    device_system_tag, device_name_tag, full_name, parent_path, created_at, updated_at)
                                    VALUES (0, @points{index}, 1, 0, " + is_controll.ToString() + "," + is_bool.ToString() + $", 1, 1, @device_system_tag{index}, @device_name_tag{index}, @full_name{index}, @parent_path{index}, now(), now());");
                            parameters.Add("points" + index, data.device_point_name);
                            parameters.Add("device_system_tag" + index, data.device_system_tag);
                            parameters.Add("device_name_tag" + index, data.device_name_tag);
                            parameters.Add("full_name" + index, data.full_name);
                            parameters.Add("parent_path" + index, data.parent_path);
                            index++;
                        }
                        if (sb.Length > 0)
                        {
                            await conn.ExecuteAsync(sb.ToString(), parameters);
                            sb.Clear();
                        }
                    }

                    // Safe updates are off so this key-less update runs. For items with no staged
                    // match, both is_link and is_show_history drop to 0, and this runs even when
                    // no insert happened.
                    sb.Append(@" SET SQL_SAFE_UPDATES = 0;
                              UPDATE device_item d LEFT JOIN import_niagara_item m 
                              ON d.device_system_tag = m.device_system_tag and d.device_name_tag = m.device_name_tag and d.points = m.device_point_name
                              SET d.is_link = 0, d.is_show_history = 0
                              WHERE m.device_point_name IS NULL");
                    await conn.ExecuteAsync(sb.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Creates a building_menu entry for each distinct building, system and name combination in
        /// the staged tags that has none, then unlinks menu entries that are no longer staged.
        /// </summary>
        public async Task InsertBuildingMenu()
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    // The grouped subquery reduces staged tags to distinct combinations. They are
                    // matched against device_building_tag, device_system_tag and sub_system_tag.
                    sb.Append(@" select a.* from (
                              	select  device_building_tag, device_system_tag, device_name_tag
                              	from import_niagara_tag
                              	group by device_building_tag, device_system_tag, device_name_tag 
                              ) AS a
                              LEFT JOIN building_menu b
                              ON a.device_building_tag = b.device_building_tag and a.device_system_tag = b.device_system_tag and a.device_name_tag = b.sub_system_tag
                              WHERE b.device_building_tag IS NULL");
                    IEnumerable<NiagaraTags> niagaraTags = await conn.QueryAsync<NiagaraTags>(sb.ToString());
                    var niagara = niagaraTags.ToList();

                    sb.Clear();
                    if (niagara.Count > 0)
                    {
                        DynamicParameters parameters = new DynamicParameters();
                        int index = 0;
                        foreach (var data in niagara)
                        {
                            StringBuilder sb2 = new StringBuilder();
                            sb2.Append("select * from building_menu where building_tag = @building_tag and main_system_tag = @main_system_tag and sub_system_tag = @sub_system_tag");

                            // A second check matches on building_tag, main_system_tag and
                            // sub_system_tag instead, so a combination is skipped if either column
                            // set already holds it. It runs per row, before the batch is sent.
                            IEnumerable<building_menu> building_menus = await conn.QueryAsync<building_menu>(sb2.ToString(), new { building_tag = data.device_building_tag, main_system_tag = data.device_system_tag, sub_system_tag = data.device_name_tag });
                            var building_menu = building_menus.ToList();

                            if (building_menu.Count == 0)
                            {
                                // The same three values fill both column sets: building goes into
                                // building_tag and device_building_tag, system into
                                // main_system_tag and device_system_tag, and name into
                                // sub_system_tag.
                                sb.Append($@"insert building_menu(building_tag, main_system_tag, sub_system_tag, device_building_tag, device_system_tag,
                                  is_link, created_by, created_at, updated_by, updated_at)
                                  VALUES (@building_tag{index}, @main_system_tag{index}, @sub_system_tag{index}, @building_tag{index}, @main_system_tag{index}, 1, 'B43E3CA7-96DD-4FC7-B6E6-974ACC3B0878', now(), 'B43E3CA7-96DD-4FC7-B6E6-974ACC3B0878', now() );");
                                parameters.Add("building_tag" + index, data.device_building_tag);
                                parameters.Add("main_system_tag" + index, data.device_system_tag);
                                parameters.Add("sub_system_tag" + index, data.device_name_tag);
                                index++;
                            }
                        }
                        if (sb.Length > 0)
                        {
                            await conn.ExecuteAsync(sb.ToString(), parameters);
                            sb.Clear();
                        }
                    }
                    
                    // Unlinking matches on device_building_tag, device_system_tag and
                    // sub_system_tag, the same columns as the first select, with safe updates off
                    // for the key-less update.
                    sb.Append(@" SET SQL_SAFE_UPDATES = 0;
                              UPDATE building_menu b LEFT JOIN (
                              	select  device_building_tag, device_system_tag, device_name_tag
                              	from import_niagara_tag
                              	group by device_building_tag, device_system_tag, device_name_tag
                              ) AS a ON b.device_building_tag = a.device_building_tag 
                              and a.device_system_tag = b.device_system_tag and a.device_name_tag = b.sub_system_tag
                              SET b.is_link = 0
                              WHERE a.device_building_tag IS NULL");
                    await conn.ExecuteAsync(sb.ToString());


                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }

        /// <summary>
        /// Works like the menu sync with floor added to the key. Each distinct building, system,
        /// name and floor combination in the staged tags gets a sub_system_floor row if missing.
        /// Rows with no staged combination are unlinked.
        /// </summary>
        public async Task InsertSubSystemFloor()
        {
            using IDbConnection conn = base.GetDbConnection();
            conn.Open();
            using (TransactionScope transactionScope =
              new TransactionScope(TransactionScopeAsyncFlowOption.Enabled))
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(@" select a.* from (
                              	select  device_building_tag, device_system_tag, device_name_tag, device_floor_tag
                              	from import_niagara_tag
                              	group by device_building_tag, device_system_tag, device_name_tag, device_floor_tag
                              ) AS a
                              LEFT JOIN sub_system_floor b
                              ON a.device_building_tag = b.building_tag and a.device_system_tag = b.main_system_tag and a.device_name_tag = b.sub_system_tag and a.device_floor_tag = b.floor_tag
                              WHERE b.building_tag IS NULL");
                    IEnumerable<NiagaraTags> niagaraTags = await conn.QueryAsync<NiagaraTags>(sb.ToString());
                    var niagara = niagaraTags.ToList();

                    sb.Clear();
                    if (niagara.Count > 0)
                    {
                        DynamicParameters parameters = new DynamicParameters();
                        int index = 0;
                        // There is no second lookup per row here: the left join alone decides, and
                        // grouping keeps each combination to one insert.
                        foreach (var data in niagara)
                        {
                            sb.Append($@"insert sub_system_floor(building_tag, main_system_tag, sub_system_tag, floor_tag,  
                                    is_link, created_by, created_at, updated_by, updated_at)
                                    VALUES (@building_tag{index}, @main_system_tag{index}, @sub_system_tag{index}, @floor_tag{index}, 1, 'B43E3CA7-96DD-4FC7-B6E6-974ACC3B0878', now(), 'B43E3CA7-96DD-4FC7-B6E6-974ACC3B0878', now());");
                            parameters.Add("building_tag" + index, data.device_building_tag);
                            parameters.Add("main_system_tag" + index, data.device_system_tag);
                            parameters.Add("sub_system_tag" + index, data.device_name_tag);
                            parameters.Add("floor_tag" + index, data.device_floor_tag);
                            index++;
                        }
                        if (sb.Length > 0)
                        {
                            await conn.ExecuteAsync(sb.ToString(), parameters);
                            sb.Clear();
                        }
                    }

                    // The match columns are the same four as in the select above, so a row
                    // inserted just now is never unlinked by this update.
                    sb.Append(@" SET SQL_SAFE_UPDATES = 0;
                              UPDATE sub_system_floor b LEFT JOIN (
                              	select  device_building_tag, device_system_tag, device_name_tag, device_floor_tag
                              	from import_niagara_tag
                              	group by device_building_tag, device_system_tag, device_name_tag, device_floor_tag
                              ) AS a ON b.building_tag = a.device_building_tag 
                              and b.main_system_tag = a.device_system_tag and b.sub_system_tag = a.device_name_tag and b.floor_tag = a.device_floor_tag
                              SET b.is_link = 0
                              WHERE a.device_building_tag IS NULL");
                    await conn.ExecuteAsync(sb.ToString());
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    conn.Close();
                }
            }
        }
    }
}
