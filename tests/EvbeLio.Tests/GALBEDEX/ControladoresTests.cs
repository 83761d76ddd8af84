/*
 * Tests the GALBEDEX API controllers and its ExceptionHandler. Each controller is built with a
 * null service and must answer an invalid input with 400 and a single InvalidModel error.
 * GetMessage must format an ApplicationException differently from any other exception.
 */
using EvbeLio.GALBEDEX.API.Controllers;
using EvbeLio.GALBEDEX.Recursos.Utilidades;
using Microsoft.AspNetCore.Mvc;
using Xunit;

namespace EvbeLio.Tests.GALBEDEX
{
    public class ControladoresTests
    {
        /// <summary>
        /// Names the controllers; the switch below maps each name to one action and the invalid
        /// input it is given.
        /// </summary>
        public static TheoryData<string> Controladores => new() { "Afiliado", "Buscar", "Administracion", "Escalamiento" };

        [Theory]
        [MemberData(nameof(Controladores))]
        public async Task Entrada_invalida_responde_400_InvalidModel_sin_llamar_al_servicio(string controlador)
        {
            // No service is given: the answer comes before any service call.
            ControllerBase c;
            ActionResult resultado;
            switch (controlador)
            {
                // Code 0 and null requests are the invalid inputs; the service is null, so
                // reaching a 400 shows that validation runs before any service use.
                case "Afiliado": { var x = new AfiliadoController(null); c = x; resultado = await x.SeleccionarAfiliado(0); break; }
                case "Buscar": { var x = new BuscarController(null); c = x; resultado = await x.ObtenerLista(null); break; }
                case "Administracion": { var x = new AdministracionController(null); c = x; resultado = await x.ReplicarUsuario(null); break; }
                default: { var x = new EscalamientoController(null); c = x; resultado = await x.CargarFiltro(null); break; }
            }
            Assert.IsType<BadRequestObjectResult>(resultado);
            Assert.Equal("Modelo invalido", Assert.Single(c.ModelState["InvalidModel"].Errors).ErrorMessage);
        }

        [Theory]
        [InlineData(true, "Error API controlado: saldo")]       // inner exceptions are left out
        [InlineData(false, "saldo. detalle")]                    // the chain is joined, trailing periods trimmed
        public void ExceptionHandler_arma_el_mensaje(bool controlada, string esperado)
        {
            // Worked case: "saldo." and its inner "detalle." lose their final periods and are
            // joined as "saldo. detalle". The ApplicationException gives only "saldo" after the
            // prefix, and its inner "detalle." never appears.
            Exception ex = controlada
                ? new ApplicationException("saldo", new Exception("detalle."))
                : new InvalidOperationException("saldo.", new Exception("detalle."));
            Assert.Equal(esperado, new ExceptionHandler(new EvbeLio.GALBEDEX.Recursos.LogService()).GetMessage(ex));
        }
    }
}
