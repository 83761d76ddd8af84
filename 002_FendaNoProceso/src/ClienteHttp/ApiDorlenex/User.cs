/*
 * Name, full name and role of a user, as carried in a login reply.
 */
namespace FendaNo.Proceso.ClienteHttp.ApiDorlenex
{
    public class User
    {
        public string UserName { get; set; }
        public string FullName { get; set; }
        public string UserRole { get; set; }
    }
}
