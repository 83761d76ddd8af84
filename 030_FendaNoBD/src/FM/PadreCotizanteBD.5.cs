/*
 * Both methods read monthly payment rows for contributing parents and project each one into a flat
 * list item carrying payment state, parent name and identification, and IPC and DIAN amounts. The
 * first resolves its context through the shared context provider, while the second builds a
 * context directly over an Oracle connection string supplied by the caller. Each method runs the
 * query asynchronously and materializes it before its context is disposed.
 */
using Dapper;
using FendaNo.BD.Contexto;
using FendaNo.Modelo.FM;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Oracle.ManagedDataAccess.Client;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;


namespace FendaNo.BD.FM
{
    public partial class PadreCotizanteBD : BaseBD
    {


        #region Outer Methods

        /// <summary>
        /// Método que devuelve lista de pagos mensuales de padres cotizantes
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> ConsultarPadreCotizanteFiltroPagoMensual(PadreCotizanteFiltroPagoMensual filtro, string usuarioAsignado)
        {
            var parametros = new
            {
                Prueba="hola"
            };
            // The context lives only for this block, so the query must be fully materialized with
            // ToListAsync before returning.
            using (var ctx = contextoProvider.CrearContextoParticular(TiposContexto.Mfn, parametros))
            {
                IQueryable<MensualidadPago_MFM> query = ctx.MensualidadPago;
                // EF Core translates the access to PadreCotizante inside the projection into a
                // join, so the parent data arrives in the same query.
                var queryData = await query.Select(x=>new PadreCotizanteFiltroPagoMensualItem
                {
                    Estado= x.Estado,
                    IdPagoMensualidad=x.IdPagoMensualidad,
                    NombreCompletoPadre=x.PadreCotizante.NombreCompleto,
                    NumeroIdentificacionPadre= x.PadreCotizante.NumeroIdentificacion,
                    ValorIPC=x.ValorIPC,
                    ValorIPC_DIAN=x.ValorIPC_DIAN,
                    ValorDEUDA_DIAN=x.DeudaEspecial_DIAN == null ? x.DeudaEspecial_DIAN : (int)x.DeudaEspecial_DIAN
                }).ToListAsync();

                // The list is already in memory, so it stays usable after the context is disposed.
                return queryData;
            }
        }

        /// <summary>
        /// Método que devuelve lista de pagos mensuales de padres cotizantes desde una conexión particular
        /// </summary>
        public async Task<List<PadreCotizanteFiltroPagoMensualItem>> ConsultarPadreCotizanteFiltroPagoMensualBanco(PadreCotizanteFiltroPagoMensual filtro, string usuarioAsignado, string cadenaConexionParticular)
        {
            var parametroConexion = new OracleConnection(cadenaConexionParticular);
            
            // The context is built over the caller's connection together with Motor.Settings, so
            // it reads from the database that the connection string points to.
            using (var ctx = new FendaNo.BD.Contexto.PEParticularContexto(parametroConexion, Motor.Settings))
            {
                // The projection is only composed here and is sent to the database when
                // ToListAsync runs below.
                IQueryable<PadreCotizanteFiltroPagoMensualItem> query = ctx.MensualidadPago.Select(x => new PadreCotizanteFiltroPagoMensualItem
                {
                    Estado = x.Estado,
                    IdPagoMensualidad = x.IdPagoMensualidad,
                    NombreCompletoPadre = x.PadreCotizante.NombreCompleto,
                    NumeroIdentificacionPadre = x.PadreCotizante.NumeroIdentificacion,
                    ValorIPC = x.ValorIPC,
                    ValorIPC_DIAN = x.ValorIPC_DIAN,
                    ValorDEUDA_DIAN = x.DeudaEspecial_DIAN == null ? x.DeudaEspecial_DIAN : (int)x.DeudaEspecial_DIAN
                });
                var queryData = await query.ToListAsync();

                return queryData;
            }
        }
        #endregion Outer Methods
    }
}
