/*
 * Wraps a JSON or XML serializer for type T, picked once in the constructor, and turns serializer
 * exceptions into logged error entries. Import and Export each hand back a fresh error list. They
 * signal failure by returning default or null rather than by throwing.
 */
using System;
using System.Collections.Generic;
using Commons;
using NLog;
using Payroll.Serializers;
using Payroll.Serializers.API;
using Payroll.Serializers.Enums;

namespace MIVORIO.BIZ.Service;

public class DataImportExportService<T>
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly IPayrollStringSerializer<T> _serializer;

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
            // Any serializer type other than Json or Xml is rejected here, so _serializer is never
            // left unset.
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
    }

    public T? Import(string model, out List<IErrorLog> errors)
    {
        errors = new List<IErrorLog>();

        try
        {
            Logger.Debug($"Deserializing Lohnarten");

            // On success errors stays empty, so callers can test the list rather than the result.
            return _serializer.Deserialize(model);
        }
        catch (Exception e)
        {
            // The inner exception message is logged, but only the outer one goes into errors.
            Logger.Error($"Deserializer error:{e.Message}," + $"{e.InnerException?.Message}");

            errors.Add(new ErrorLog { Error = e.Message });
            return default;
        }
    }

    public string? Export(T model, out List<IErrorLog> errors)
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
