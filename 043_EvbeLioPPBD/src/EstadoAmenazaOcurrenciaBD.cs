/*
 * Reads occurrence-state rows and changes the state of one occurrence-history row, each through an
 * Entity Framework context opened per call. Each method creates a new context, stores it in the
 * shared field, and the using block disposes it when the method ends. Reads filter by employee,
 * then by occurrence, and otherwise return everything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using EvbeLio.PP.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PE.BD;
using System.Data;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EvbeLio.PP.BD.Contexto;

namespace EvbeLio.PP.BD
{
    public class EstadoAmenazaOcurrenciaBD : BaseBD
    {
        private BDContextTrasladoEmpleados _PPContexto;
        public EstadoAmenazaOcurrenciaBD(Motor MotorBD) : base(MotorBD) { }
        /// <summary>
        /// A positive employee code takes precedence: with codEmpleado 5 and codOcurrencia 9, only
        /// employee 5's rows come back; with both zero or below, the whole table is returned.
        /// </summary>
        public List<EstadoOcurrencia_M> ObtenerListaOcurrencia(decimal codEmpleado, decimal codOcurrencia)
        {

            using (_PPContexto = new BDContextTrasladoEmpleados(Motor))
            {
                if (codEmpleado > 0)
                {
                    return _PPContexto.EstadoOcurrencia_M.Where(x => x.CODEMPLEADO == codEmpleado).ToList();
                }
                if (codOcurrencia > 0)
                {
                    return _PPContexto.EstadoOcurrencia_M.Where(x => x.CODOCURRENCIA == codOcurrencia).ToList();
                }
                return _PPContexto.EstadoOcurrencia_M.ToList();
            }
        }
        public bool ActualizarOcurrencia(decimal estadoOcurrencia)
        {
            using (_PPContexto = new BDContextTrasladoEmpleados(Motor))
            {
                try
                {

                    OcurrenciaHistoria_MEO ocurrencia = null;
                    ocurrencia = _PPContexto.OcurrenciaHistoria_MEO.FirstOrDefault(x => x.CODOCURRENCIAHISTORIA == estadoOcurrencia);
                    // The new state is read from configuration entry 1304, with the current
                    // state's text passed as the second argument; if no history row matched,
                    // ocurrencia is null here and the resulting exception goes to the catch.
                    ocurrencia.CODESTADOOCURRENCIA = Convert.ToDecimal(Motor.LeerConfiguracion(1304, ocurrencia.CODESTADOOCURRENCIA.ToString()));
                    _PPContexto.SaveChanges();
                    return true;
                }
                catch (Exception ex)
                {
                    // Only the message is carried over, so the original exception type and stack
                    // trace do not reach the caller.
                    throw new ApplicationException(ex.Message);
                }
            }
        }
    }
}
