/*
 * Models for managing buildings and floors: shared audit fields in Actor, building and floor
 * records, a selection holder, and request bodies that carry new priority values per building or
 * floor guid. BuildFloor also carries an uploaded map file through IFormFile alongside its map
 * names and URL.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;

namespace Repository.Models
{
    public class Actor
    {
        /// <summary>
        /// Timestamps keep the raw string that was set and are reformatted on every read.
        /// </summary>
        string created_at;
        public string Created_by { get; set; }
        public string Created_at
        {
            get
            {
                // Parsing uses the current culture, so the accepted input formats depend on the
                // locale. A null value reads as DateTime.MinValue in this pattern, while an
                // unparsable string throws FormatException on read.
                return Convert.ToDateTime(created_at).ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                created_at = value;
            }
        }

        public string Updated_by { get; set; }

        string updated_at;
        public string Updated_at
        {
            get
            {
                return Convert.ToDateTime(updated_at).ToString("yyyy-MM-dd HH:mm:ss");
            }
            set
            {
                updated_at = value;
            }
        }
    }

    public class BuildInfo : Actor
    {
        public int Priority { get; set; }
        public string Building_guid { get; set; }
        public string Full_name { get; set; }
        public string Ip_address { get; set; }
        public string Ip_port { get; set; }
        /// <summary>
        /// Read-only join of address and port. Host "h" with port "80" gives "h:80", and with
        /// neither set it still yields ":" rather than null.
        /// </summary>
        public string Ip_address_port
        {
            get
            {
                return Ip_address + ":" + Ip_port;
            }
        }
        /// <summary>
        /// A byte, so it holds floor counts from 0 to 255.
        /// </summary>
        public byte FloorNum { get; set; }
    }

    public class BuildFloor : Actor
    {
        public string Floor_guid { get; set; }
        public string Building_guid { get; set; }
        public string Full_name { get; set; }
        public string InitMapName { get; set; }
        public string MapUrl { get; set; }
        public string Floor_map_name { get; set; }
        public IFormFile MapFile { get; set; }

        public int Priority { get; set; }
    }

    public class SelectedBuildFloor
    {
        public string SelectedGuid { get; set; }
    }

    /// <summary>
    /// Request body listing new Priority values, each entry keyed by Building_guid.
    /// </summary>
    public class PostBuildInfoPriority
    {
        public List<BuildInfoPriority> BuildInfoPriorities { get; set; }
    }

    public class BuildInfoPriority
    {
        public string Building_guid { get; set; }
        public int Priority { get; set; }
    }

    /// <summary>
    /// Same pattern as PostBuildInfoPriority, keyed by Floor_guid.
    /// </summary>
    public class PostFloorPriority
    {
        public List<FloorPriority> FloorPriorities { get; set; }
    }

    public class FloorPriority
    {
        public string Floor_guid { get; set; }
        public int Priority { get; set; }
    }
}
