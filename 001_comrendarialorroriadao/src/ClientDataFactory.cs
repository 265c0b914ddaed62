/*
 * Wraps a list of image metadata in an IClientData by constructing a SignalInsight, and throws
 * ArgumentException when the list is null.
 */
using System;
using System.Collections.Generic;

namespace com.rendaria.lorroria.dao
{
    public class ClientDataFactory
    {
        public static IClientData Load(IList<ImageCustomMetadata> metaDataList)
        {
            if (metaDataList == null) throw new ArgumentException("Cliend data is not exist.");
            return new SignalInsight(metaDataList);
        }
    }
}
