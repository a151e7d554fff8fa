namespace Bralerio.AppServices.Exception
{
    /// <summary>
    /// The application's own exception: a message over the exception that caused it.
    /// </summary>
    public class Exception : System.Exception
    {
        public Exception(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

// Namespaces the business logic imports without using a type from them.
namespace Bralerio.AppServices.Exception.CType { }
namespace Bralerio.AppServices.Exception.Horizontal { }
namespace Bralerio.AppServices.Exception.HorizontalNonLogging { }
namespace Bralerio.AppServices.Exception.Vertical { }
