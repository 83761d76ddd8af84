using System.Runtime.Serialization;
using EvbeLio.FM.Modelo;
using EvbeLio.FM.Proceso;
using Xunit;
using PadreCotizanteViewModel = FendaNo.Modelo.FM.PadreCotizanteViewModel;

namespace EvbeLio.Tests.FMProceso
{
    /// <summary>
    /// 010: the parent-cotizante form rules that the change-request screens rest on. The FM jobs
    /// themselves build EF6 contexts (even PeticionBD does), which do not load on this .NET 10 host.
    /// </summary>
    public class NovedadFMTests
    {
        // ValidarDatosBasicos on a retirement (RetiroPC) skips the city, UPC and capacity lookups, so
        // the form rules below are checked before any database call.
        [Theory]
        [InlineData("a@b.co", "otro@b.co", "3001234567", 4, 1, "Los campos Correo y Confirmación Correo deben ser iguales.")]
        [InlineData("a@b.co", "a@b.co", "300123", 4, 1, "El campo celular debe tener 10 dígitos exactos.")]
        [InlineData("a@b.co", "a@b.co", "3001234567", 2, 1, "Si selecciona un Tipo Discapacidad, el Grado Discapacidad no puede ser 'Ningún grado de discapacidad'.")]
        [InlineData("a@b.co", "a@b.co", "3001234567", 4, 2, "Si selecciona un Grado Discapacidad, el Tipo Discapacidad no puede ser 'Sin Discapacidad'.")]
        public void Datos_basicos_de_padre_cotizante_rechazan_el_formulario(string email, string verificaEmail, string celular,
            int tipoDiscapacidad, int gradoDiscapacidad, string mensaje)
        {
            var prc = (PadreCotizantePrc)FormatterServices.GetUninitializedObject(typeof(PadreCotizantePrc));
            var modelo = new PadreCotizanteViewModel
            {
                CODTIPONOVEDAD = (decimal)EnumTipoNovedad.RetiroPC,
                EMAIL = email,
                VERIFICAEMAIL = verificaEmail,
                TELEFONOCELULAR = celular,
                CODTIPODISCAPACIDAD = tipoDiscapacidad,
                CODGRADODISCAPACIDAD = gradoDiscapacidad
            };

            var respuesta = prc.ValidarDatosBasicos(modelo);

            Assert.Equal(0, respuesta.EsValido);
            Assert.Equal(mensaje, respuesta.Mensaje);
        }
    }
}
