/*
 * Removes interest-on-severance assignments for a comma-separated list of entities and one period,
 * and reports progress through a process-status record. Inicializar must run before Ejecutar,
 * because it stores the process code, period and entity list that Ejecutar reads. Ejecutar deletes
 * each matching assignment locally. It then makes one HTTP call for the first listed entity whose
 * USARAPI flag is "S", and adds the returned count to the final total. Any exception ends the run
 * with an "E" status instead of propagating to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.SS.Modelo;

namespace EvbeLio.FM.Proceso
{
    public class RemoverIntCesantiasPrc : BasePrc, IProcesoFM
    {
        /// <summary>
        /// Disposed and set to null in Dispose, so it cannot be used after disposal.
        /// </summary>
        private ProcesoEstadoPrc _procesoEstadoPrc;
        private InteresesCesantiasBD _interesesCesantiasBD;
        private InteresesCesantiasPrc _interesesCesantiasPrc;
        long _codProceso;
        decimal _periodo;
        string _entidadLista;
        
        public RemoverIntCesantiasPrc(Motor MotorBD) : base(MotorBD)
        {
            _procesoEstadoPrc = new ProcesoEstadoPrc(Motor);
            _interesesCesantiasBD = new InteresesCesantiasBD(Motor);
            _interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _procesoEstadoPrc.Dispose(); _interesesCesantiasBD.Dispose();
            }
            _procesoEstadoPrc = null; _interesesCesantiasBD = null;
            base.Dispose(disposing);
        }

        public void Inicializar(long codProceso, List<ProcesoFMParametro> parametros)
        {
            _codProceso = codProceso;
            // Parameter 0 is unboxed straight to decimal, so a value of any other boxed type
            // throws InvalidCastException here.
            _periodo = (decimal)parametros.ValorParametro(0);
            _entidadLista = (string)parametros.ValorParametro(1);
           

        }
        /// <summary>
        /// Delegates to the parameterless overload for callers that pass a state object, which is
        /// ignored.
        /// </summary>
        public void Ejecutar(object obj)
        {
            Ejecutar();
        }
         
        public void Ejecutar()
        {
            try
            {
                int NumEntidad = 0, NumRegistro = 0, TotalRegistros = 0, Progreso = 0;
                string strProceso = "Remoción pago intereses cesantías por entidad";
                // Status "P" is set before any work, so the record shows the process has started
                // even when the list is empty.
                _procesoEstadoPrc.EstadoSet(_codProceso, "P", strProceso + ".", 0, false);

                // For example, "12,15" yields two entries. A blank or non-numeric entry makes
                // Convert.ToDecimal throw FormatException, which the general catch reports as an
                // error.
                string[] vEntidadLista=_entidadLista.Split(',');
                NumEntidad=vEntidadLista.Count();

                int i = 0;
                foreach (string regEntidadLista in vEntidadLista)
                {
                    i++;
                    List<decimal> lstxEstadoAsignado = new List<decimal> { 4 };
                    List<AsignadoIntCesantias_MFM> lstAsignados = _interesesCesantiasBD.SeleccionarAsignadosXEntidad(Convert.ToDecimal(regEntidadLista), _periodo, lstxEstadoAsignado);
                    if (lstAsignados != null && lstAsignados.Any())
                    {
                        int j = 1;
                        NumRegistro = lstAsignados.Count();
                        // Accumulates across all entities, so the final message reports the grand
                        // total.
                        TotalRegistros = TotalRegistros + NumRegistro;
                        foreach (var reg in lstAsignados)
                        {
                            // Integer percentage within the current entity. With 250 records,
                            // status is written at j=1 (0%), 100 (40%), 200 (80%) and 250 (100%).
                            Progreso = (j * 100) / NumRegistro;
                            // Writing only at the first record, every hundredth record and the
                            // last record limits status writes. Each write happens before that
                            // record is removed.
                            if (j == 1 || j % 100 == 0 || j == NumRegistro)
                                _procesoEstadoPrc.EstadoSet(_codProceso, "P", $"{strProceso}. Removiendo código {reg.CODASIGNADO}. Entidad {i} de {NumEntidad}.", Progreso, false);
                            j++;
                            _interesesCesantiasBD.RemoverIntCesantias(reg.CODASIGNADO);
                        }
                    }
                }

                List<Entidad_MH> vEntidadPrc = _interesesCesantiasBD.SeleccionarEntidadLista();
                List<Conexion_MH> lstConxiones = _interesesCesantiasBD.SeleccionarConexionLista();

                //INVOCAR MÉTODO API ENTIDAD

                // obtenemos la entidad 0469: USARAPI que define si se consume el ws o no
                var entidadExterna = vEntidadPrc.FirstOrDefault(x => x.USARAPI == "S" && vEntidadLista.Any(c => Convert.ToDecimal(c) == Convert.ToDecimal(x.CODENTIDAD)));
                // obtenemos la conexion de la entidad
                if (entidadExterna != null)
                {
                    // Without a matching connection, the API step is skipped silently and the
                    // total counts only local removals.
                    var conexion = lstConxiones.Where(x => x.CODCONEXION == entidadExterna.CODCONEXION).FirstOrDefault();
                    if (conexion != null)
                    {
                        // The command comes from configuration with an empty default.
                        string comando = Motor.LeerConfiguracion2EF("FMCES_REMOVERASIGNADOENT", "");

                        RequesAsignarCronogramaIntereses request = new RequesAsignarCronogramaIntereses
                        {
                            CodEntidad = entidadExterna.CODENTIDAD,
                            Periodo = _periodo,
                        };

                        // The integer the service returns is treated as a record count and added
                        // to the total.
                        int response = _interesesCesantiasPrc.ClienteHttpCesantias<int, RequesAsignarCronogramaIntereses>(comando, request, conexion);
                        TotalRegistros += response;
                    }
                }

                _procesoEstadoPrc.EstadoSet(_codProceso, "T", $" Proceso Terminado. Se procesaron {TotalRegistros} registros.", 100, false);
             
            }
            catch (ApplicationException e)
            {
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + e.Message + ".", 100, false);
            }
            catch (Exception ex)
            {
                string mensaje = UtilPrc.ObtenerCadenaMensajeException(ex);
                UtilHG.EventoCatch(ex);
                _procesoEstadoPrc.EstadoSet(_codProceso, "E", " " + mensaje + ".", 100, false);
            }
        }
    }
}
