/*
 * Defines an empty marker requirement that authorization policies can reference.
 */
using Microsoft.AspNetCore.Authorization;

namespace FendaNo.Web.Authorization
{
    public class GalbedexAuthorizationRequirement : IAuthorizationRequirement
    {
        public GalbedexAuthorizationRequirement() { }
    }
}
