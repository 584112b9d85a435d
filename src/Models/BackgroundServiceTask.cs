/*
 * Data model for a background task: its target, mode, data, repeat count and completion flag, with
 * three timestamps kept as raw strings and handed back reformatted when read.
 */
using Repository.Models;
using System;

namespace Repository.Models
{
    public class BackgroundServiceTask
    {

        /// <summary>
        /// These hold whatever string was assigned. Formatting happens only when the matching
        /// property is read, so assigning a value never fails.
        /// </summary>
        private string complete_at;
        private string created_at;
        private string updated_at;
        public int Id { get; set; }
        public byte Task_type { get; set; }
        public string Target_ip { get; set; }
        public string Target_table { get; set; }
        public string Mode { get; set; }
        public string Target_data { get; set; }
        public string Target_files { get; set; }
        public int Repeat_times { get; set; }
        public byte Is_complete { get; set; }

        public string Complete_at { 
            get 
            { 
            // The stored text is parsed with the current culture and returned as yyyy-MM-dd
            // HH:mm:ss. A null field reads as DateTime.MinValue in that format, and an unparseable
            // one throws FormatException on every read.
            return Convert.ToDateTime(complete_at).ToString("yyyy-MM-dd HH:mm:ss"); 
            }
            set
            { 
                complete_at = value; 
            } 
        }

        public string Created_at {
            get
            {
                return Convert.ToDateTime(created_at).ToString("yyyy-MM-dd HH:mm:ss");
            }
             set 
            {
                created_at = value; 
            }

        }
        public string Updated_at { 
            get 
            { 
            // This is the same read-time conversion as Complete_at and Created_at, so a bad stored
            // value fails here rather than when it is assigned.
            return Convert.ToDateTime(updated_at).ToString("yyyy-MM-dd HH:mm:ss"); 
            }
             set 
            { 
                updated_at = value; 
            }
        }
    }
}
