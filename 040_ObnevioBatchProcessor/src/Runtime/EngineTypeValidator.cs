/*
 * Checks engine types against a fixed list of permitted simple type names and returns the type
 * when listed, or null otherwise, through one shared instance created on first access.
 */
using System;
using System.Collections.Generic;

namespace Obnevio.BatchProcessor.Runtime
{
    public class EngineTypeValidator
    {
        private static EngineTypeValidator instance;
        public static EngineTypeValidator Instance
        {
            get
            {
                // Created once on first access and reused afterwards.
                if (instance == null)
                {
                    instance = new EngineTypeValidator();
                }
                return instance;
            }
        }

        private readonly List<string> engineWhiteList = new List<string>
        {
            "EngineProxy",
            "EngineProxyWithProgress",
            "ScannerProxy",
            "KofaxProxy",
            "ScanConnectProxy",
            "TWAINProxy",
            "UniversalCaptureProxy",
            "WIAProxy",
            "CaptureEngineProxy"
        };

        public Type ReturnAllowedTypeOrNull(Type engineType)
        {
            // Matches on Type.Name only, case-sensitively and without namespace, so a listed name
            // in any namespace passes.
            if (!engineWhiteList.Contains(engineType.Name))
            {
                return null;
            }

            return engineType;
        }
    }
}
