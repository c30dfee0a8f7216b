/*
 * Declares an empty internal class with no members or behavior.
 */
using System.Web;
using System.Net.Mail;

namespace core
{
    class net_manager
    {
    }
}
