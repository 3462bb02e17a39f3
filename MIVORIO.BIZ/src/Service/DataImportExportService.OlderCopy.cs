/*
 * Wraps a serializer for type T, picked as JSON or XML at construction, so that import and export
 * report failures through an error list instead of exceptions. Each call builds a fresh list. On
 * success the list stays empty. On failure it holds one entry with the exception message.
 */
using Commons;
using NLog;
using Payroll.Serializers;
using Payroll.Serializers.API;
using Payroll.Serializers.Enums;
using System;
using System.Collections.Generic;

namespace MIVORIO.BIZ.Service
{
    public class DataImportExportService<T>
    {
        private readonly IPayrollStringSerializer<T> _serializer;
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Only Json and Xml are accepted. Any other SerializerType throws
        /// ArgumentOutOfRangeException, so no instance exists without a serializer.
        /// </summary>
        public DataImportExportService(SerializerType type)
        {
            switch (type)
            {
                case SerializerType.Json:
                    _serializer = PayrollStringSerializerFactory.Create<T>(SerializerType.Json);
                    break;
                case SerializerType.Xml:
                    _serializer = PayrollStringSerializerFactory.Create<T>(SerializerType.Xml);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// On failure this returns default(T), so callers must check errors rather than the result.
        /// The log line also carries the inner exception message when there is one.
        /// </summary>
        public T Import(string model, out List<IErrorLog> errors)
        {
            errors = new List<IErrorLog>();
            try
            {
                Logger.Debug("Deserializing Lohnarten");
                return _serializer.Deserialize(model);
            }
            catch (Exception e)
            {
                Logger.Error("Deserializer error:" + e.Message + "," + e.InnerException?.Message);
                errors.Add(new ErrorLog { Error = e.Message });
                return default(T);
            }
        }

        /// <summary>
        /// On failure this returns null, and the exception message is added to errors.
        /// </summary>
        public string Export(T model, out List<IErrorLog> errors)
        {
            errors = new List<IErrorLog>();
            try
            {
                return _serializer.Serialize(model);
            }
            catch (Exception e)
            {
                Logger.Error(e);
                errors.Add(new ErrorLog { Error = e.Message });
                return null;
            }
        }
    }
}
