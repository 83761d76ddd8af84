/*
 * Carries one file posted from a form, bound as an ASP.NET Core IFormFile.
 */
using FendaNo.Modelo.Particular.PE;
using Microsoft.AspNetCore.Http;
using System.ComponentModel.DataAnnotations;

namespace FendaNo.Modelo.PE
{
    public class ConciliacionSolicitudViewModel
    {
        public IFormFile ReporteArchivo { get; set; }
    }
}
