// Stand-in for the core library's errors, licence and signature checks (see README.md).
// The licence and signature checks refuse: nothing outside the test assembly can grant them.
using System;
using System.Security.Cryptography.X509Certificates;

namespace NemesisCore
{
    public enum NemesisExceptionCode_t
    {
        CORE_ERROR = -1
    }

    public enum NemesisErrorType_t
    {
        ARGS_ERROR,
        LOGIC_ERROR,
        DEVICE_ERROR,
        DATA_ERROR,
        FILE_ERROR,
        IO_ERROR,
        ACCESS_ERROR,
        OPERATION_ERROR,
        PRODUCT_ERROR,
        UNINITIALIZED_LIBRARY
    }

    public class NemesisException : Exception
    {
        private readonly NemesisExceptionCode_t exceptionCode;
        private readonly NemesisErrorType_t errorType;
        private readonly string fileName;
        private readonly uint lineNumber;

        public NemesisException(string message, NemesisExceptionCode_t exceptionCode, NemesisErrorType_t errorType, string fileName, uint lineNumber)
            : base(message)
        {
            this.exceptionCode = exceptionCode;
            this.errorType = errorType;
            this.fileName = fileName;
            this.lineNumber = lineNumber;
        }

        public NemesisExceptionCode_t getExceptionCode()
        {
            return exceptionCode;
        }

        public NemesisErrorType_t getErrorType()
        {
            return errorType;
        }

        public string getFileName()
        {
            return fileName;
        }

        public uint getLineNumber()
        {
            return lineNumber;
        }
    }

    public class NemesisLicense
    {
        private static readonly NemesisLicense s_instance = new NemesisLicense();

        public static NemesisLicense Instance
        {
            get { return s_instance; }
        }

        // Only the test assembly reaches these setters (InternalsVisibleTo); nothing else grants a licence.
        internal bool Certified { get; set; }

        public bool SupportedInteractive { get; internal set; }

        public bool isCertified(string path)
        {
            return Certified;
        }
    }

    public class SignatureVerifier
    {
        public bool validateCert(X509Certificate2 certificate, string path)
        {
            return false;
        }
    }

    public class StringPair
    {
        public StringPair(string first, string second)
        {
            First = first;
            Second = second;
        }

        public string First { get; private set; }

        public string Second { get; private set; }
    }
}
