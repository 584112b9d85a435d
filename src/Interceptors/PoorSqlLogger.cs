/*
 * Times every reader, non-query and scalar command that Entity Framework runs, and writes one
 * Serilog entry per completed command, graded as failed, slow or normal. Each Executing override
 * calls the shared Executing helper, which starts a Stopwatch and stores it in the interception
 * context's UserState. The matching Executed override hands the same context to Executed, which
 * stops that stopwatch, compares the elapsed milliseconds with the configured threshold and builds
 * the entry. Both helpers do nothing when the switch read in the constructor is off. Which details
 * go into an entry is decided key by key through the logging scope's configuration checks.
 */
using HMIS.Core.Log;
using HMIS.Core.Utilities.Support;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Diagnostics;
using System.Linq;
using System.Transactions;

namespace Repository.Interceptors
{
    using System;

    using Base.Log;

    using Serilog;

    /// <summary>
    /// This interceptor is used for the purpose of providing logs capable of  locating possible performance issues
    /// </summary>
    public partial class PoorSqlLogger : DbCommandInterceptor
    {
        /// <summary>
        /// Slow-command limit in milliseconds, defaulting to 15. It is read here and read again on
        /// every completed command in Executed, so the value in force is the one current at that
        /// moment.
        /// </summary>
        private int poorSqlLoggerThresholdInMilliSec;
        /// <summary>
        /// Master switch read once at construction. When it is false, both Executing and Executed
        /// return at once, so no stopwatch is stored and nothing is logged for the lifetime of this
        /// instance.
        /// </summary>
        private readonly bool isLoggingEnabled;
        public PoorSqlLogger()
        {
            isLoggingEnabled = Configuration.GetValue(LoggingConstants.EnableLogging_ConfigKey, false);

            poorSqlLoggerThresholdInMilliSec = Configuration.GetValue(LoggingConstants.PoorSqlLoggerThresholdInMilliSec_ConfigKey, 15); //15 milli second

        }
        /// <summary>
        /// This method get invoked each time,,Reader Query Executings
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <DbDataReader></param>
        public override void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            // The stopwatch is started before the base call, so the timing covers everything from
            // this point until ReaderExecuted.
            Executing(interceptionContext);
            base.ReaderExecuting(command, interceptionContext);
        }
        /// <summary>
        /// This method get invoked each time,,Reader Query is Executed
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <int></param>
        public override void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            base.ReaderExecuted(command, interceptionContext);
            // The base call runs first and Executed last, and the stopwatch is stopped inside
            // Executed, so the measured span ends after the base handling.
            Executed(command, interceptionContext);
        }
        /// <summary>
        /// This method get invoked each time,,NonQuery Query Query Executings
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <int></param>
        public override void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
            // Unlike the reader and scalar paths, the base call here runs before the stopwatch
            // starts; the timing still runs until NonQueryExecuted.
            base.NonQueryExecuting(command, interceptionContext);
            Executing(interceptionContext);
        }
        /// <summary>
        /// This method get invoked each time,,NonQuery Query is Executed
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <int></param>
        public override void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
            base.NonQueryExecuted(command, interceptionContext);
            Executed(command, interceptionContext);
        }


        /// <summary>
        /// This method get invoked each time,,Scalar Query Executings
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <object></param>
        public override void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
            Executing(interceptionContext);
            base.ScalarExecuting(command, interceptionContext);
        }
        /// <summary>
        /// This method get invoked each time,,Scalar Query is Executed
        /// </summary>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <object></param>
        public override void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
            base.ScalarExecuted(command, interceptionContext);
            Executed(command, interceptionContext);
        }


        /// <summary>
        /// This method get invoked each time,,Any Type of Query is Started
        /// </summary>
        /// <typeparam name="T">Query Type Reader , NonQuery or Scalar.</typeparam>
        /// <param name="interceptionContext">The interception context.</param>
        private void Executing<T>(DbCommandInterceptionContext<T> interceptionContext)
        {
            // This early return must match the one in Executed, which casts UserState to
            // Stopwatch. Both checks read the same readonly field, so either both run or neither
            // does.
            if (!isLoggingEnabled) return;
            var sw = new Stopwatch();
            // UserState is how the stopwatch travels to the Executed call for the same command; no
            // field on this instance holds it.
            interceptionContext.UserState = sw;
            sw.Start();
        }
        /// <summary>
        /// This method get invoked each time,,Any Type of Query is Finished
        /// </summary>
        /// <typeparam name="T">Query Type Reader , NonQuery or Scalar.</typeparam>
        /// <param name="command">DbCommand</param>
        /// <param name="interceptionContext">DbCommandInterceptionContext  <T></param>
        private void Executed<T>(DbCommand command, DbCommandInterceptionContext<T> interceptionContext)
        {
            if (!isLoggingEnabled) return;
            var logger = Base.Log.SerilogConfigurations.GetLogger<PoorSqlLogger>();

            poorSqlLoggerThresholdInMilliSec = Configuration.GetValue(LoggingConstants.PoorSqlLoggerThresholdInMilliSec_ConfigKey, 15);
            Stopwatch sw = (Stopwatch)interceptionContext.UserState;
            sw.Stop();
            // ElapsedMilliseconds is a long; the cast keeps the whole-millisecond count as an int
            // for the comparison and the log.
            var elapsed = (int)sw.ElapsedMilliseconds;
            // Example with the default threshold of 15: a command taking 15 ms counts as slow, and
            // one taking 14 ms does not.
            bool isPoorSql = elapsed >= this.poorSqlLoggerThresholdInMilliSec;
            Exception ex = interceptionContext.Exception;
            // One id is made per command. It is attached to the entry as SqlQueryId and also
            // passed to AddMetricsInfo after the scope, so the two records carry the same id.
            var uniqueId = Guid.NewGuid().ToString();
            // The scope is enriched only when the SQL-logging key is enabled. Everything pushed
            // below belongs to this scope until the using block ends.
            using (var ls = LoggingScope.BeginScope().EnrichIfConfigKeysEnabled(LoggingConstants.EnableSqlLogging_ConfigKey))
            {
                // Returning here leaves the whole method, so AddMetricsInfo at the end is also
                // skipped when SQL logging is off.
                if (!ls.IsLoggingEnabled) return;
                try
                {
                    // Reading the ambient transaction's information can throw. The failure is
                    // caught and logged as a warning, and the entry is still written without it.
                    // With no ambient transaction, the pushed value is null.
                    ls.PushProperty("TransactionInfo", Transaction.Current?.TransactionInformation, destructureObjects: true);
                }
                catch (Exception e)
                {
                    logger.Warning(e, "error  in poorsql logger  while getting transaction information Transaction.Current.TransactionInformation");

                }
                ls.PushProperty("SqlQueryId", uniqueId);              
                // The stack trace is passed as a delegate rather than a value. It is tied to two
                // conditions: its configuration key, and the command having failed or run past the
                // threshold.
                ls.ProperyBuilder("Stacktrace", () => Environment.StackTrace)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlStacktraceLogging_ConfigKey)
                    .EnrichOnCondition(v => ex != null || isPoorSql)
                   .PushProperty("Stacktrace= {key}");
                // Each property below is gated by its own configuration key. Its template, with
                // {key} as placeholder, is what GetTemplateMessage returns for that name when the
                // messages are assembled.
                ls.ProperyBuilder("commandText", command.CommandText)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandTextLogging_ConfigKey)
                    .PushProperty("CommandText= {key}");
                ls.ProperyBuilder("elapsed", elapsed)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlElapsedTimeLogging_ConfigKey)
                    .PushProperty("(Elapsed {key})");
                ls.ProperyBuilder("threshold", poorSqlLoggerThresholdInMilliSec)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlThresholdTimeLogging_ConfigKey)
                    .PushProperty("ThresholdTime= ({key} ms)");
                ls.ProperyBuilder("commandTimeout", command.CommandTimeout)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandTimeoutLogging_ConfigKey)
                    .PushProperty("CommandTimeout= {key}");
                ls.ProperyBuilder("commandType", command.CommandType)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandTypeLogging_ConfigKey)
                    .PushProperty("CommandType= {key}");
                // Parameters are rendered through FormatParameters, which checks a further key to
                // decide whether values appear.
                ls.ProperyBuilder("parameters", command.Parameters)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandParametersLogging_ConfigKey)
                    .FormatValue(FormatParameters)
                    .PushProperty("CommandParameters= {key}");
                // ex?.Message is null for a successful command, and IgnoreIfValueIsNull then drops
                // the property.
                ls.ProperyBuilder("commandExceptionMessage", ex?.Message)
                    .EnrichIfConfigKeysEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandExceptionMessage_ConfigKey)
                    .IgnoreIfValueIsNull()
                    .PushProperty("CommandExceptionMessage= {key}");
                ls.PushProperty("IsSqlLogging", true);
              
                 
                // A failed command is logged as an Error carrying the exception, even if it was
                // also slow. Otherwise slow commands are logged as Warnings and the rest as
                // Information. Only the error message includes the exception-message line.
                if (ex != null)
                {
                    ls.PushProperty("SqlLogType", "Exception");
                    var message = "Failed Sql Command Executed :" +
                                   $"DbCommand {ls.GetTemplateMessage("elapsed")} \r\n" +
                                   $"{ls.GetTemplateMessage("RowsCount")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandType")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandTimeout")} \r\n" +
                                   $"{ls.GetTemplateMessage("parameters")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandText")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandExceptionMessage")} \r\n" + 
                                   $"{ls.GetTemplateMessage("threshold")} ";
                    logger.Error(ex, message);
                }
                else if (isPoorSql)
                {
                    ls.PushProperty("SqlLogType", "PoorSql");
                    var message = "Poor Sql Command Executed :" +
                                  $"DbCommand {ls.GetTemplateMessage("elapsed")} \r\n" +
                                  $"{ls.GetTemplateMessage("RowsCount")} \r\n" +
                                  $"{ls.GetTemplateMessage("commandType")} \r\n" +
                                  $"{ls.GetTemplateMessage("commandTimeout")} \r\n" +
                                  $"{ls.GetTemplateMessage("parameters")} \r\n" +
                                  $"{ls.GetTemplateMessage("commandText")} \r\n" +                                 
                                  $"{ls.GetTemplateMessage("threshold")} ";
                  
                    logger.Warning(message);
                }
                else
                {
                    ls.PushProperty("SqlLogType", "Normal");
                    var message = "Sql Command Executed :" +
                                   $"DbCommand {ls.GetTemplateMessage("elapsed")} \r\n" +
                                   $"{ls.GetTemplateMessage("RowsCount")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandType")} \r\n" +
                                    $"{ls.GetTemplateMessage("commandTimeout")} \r\n" +
                                   $"{ls.GetTemplateMessage("parameters")} \r\n" +
                                   $"{ls.GetTemplateMessage("commandText")} \r\n" +                                  
                                   $"{ls.GetTemplateMessage("threshold")} ";
                    logger.Information(message);
                }
            }

            // Runs after the scope is disposed, with the same id, the elapsed time and the two
            // grading flags.
            AddMetricsInfo(uniqueId, elapsed, ex != null, isPoorSql);
        }

        /// <summary>
        /// Formats the parameters.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        private string FormatParameters(DbParameterCollection collection)
        {
            // Whether values are shown is checked on each call, separately from the key that
            // enabled the parameters property.
            var includeValues = LoggingScopeUtils.IsKeyEnabled(LoggingConstants.LoggingKeys_EnableSqlCommandParametersValuesLogging_ConfigKey);
            var parameters = new List<string>();
            if (collection != null)
                foreach (IDataParameter p in collection)
                {
                    // Example: a parameter @id of DbType Int32 with value 5 gives DECLARE @id
                    // Int32  = 5, or DECLARE @id Int32  = '?' when values are hidden. Entries are
                    // joined with a comma, and a null or empty collection yields an empty string.
                    parameters.Add(string.Format("DECLARE {0} {1}  = {2} ", p.ParameterName, p.DbType.ToString(),
                       (includeValues
                           ? p.Value
                           : "'?'")));
                }

            return string.Join(", ", parameters);
        }
        /// <summary>
        /// Formats the parameters hide values.
        /// </summary>
        /// <param name="collection">The collection.</param>
        /// <returns></returns>
        private string FormatParametersHideValues(DbParameterCollection collection)
        {
            var parameters = new List<string>();
            if (collection != null)
                foreach (IDataParameter p in collection)
                {
                    // Same walk as FormatParameters, but values are never shown: @id of DbType
                    // Int32 becomes @id Int32 = '0'.
                    parameters.Add($"{p.ParameterName} {p.DbType} = '0'");
                }

            return string.Join(", ", parameters);
        }
    }
}
