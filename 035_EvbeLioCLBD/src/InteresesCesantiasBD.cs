/*
 * Reads and writes interest-on-severance data through one database context, which is built from
 * the engine in the constructor and released in Dispose. It lists an employee's requests for a
 * report code read from configuration, saves new requests numbered from a global sequence, and
 * handles assigned records keyed by entity and assigned code. For those records it computes the
 * next code, looks records up, inserts a batch while skipping employee and date pairs already
 * present, and marks one as confirmed. Each write calls SaveChanges at once.
 */
namespace EvbeLio.CL.BD
{
    using Contexto;
    using global::EVROLIN.HG.BD;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using global::EvbeLio.FM.Modelo;

public partial class InteresesCesantiasBD : BaseBD
    {
        #region Atributos

        /// <summary>
        /// Shared by every method and set to null in Dispose, so any call made after disposal fails
        /// with a null reference.
        /// </summary>
        private BDContextoIntCesantias _contexto;

        #endregion Atributos

        #region Constructores

        public InteresesCesantiasBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new BDContextoIntCesantias(Motor);
        }

        #endregion Constructores


        #region Métodos

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
                _contexto = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Peticiones del certificado de cesantías e intereses (reporte CCI_CODREP) hechas por el empleado, la más
        /// reciente primero (PE CertCesantiaseInteresesPrc).
        /// </summary>
        public List<global::EvbeLio.PE.Modelo.PeticionArchivoCertCes_M> CargarPeticionesCertificadoCI(decimal codEmpleado)
        {
            // decimal.Parse throws if the configured value is not numeric.
            decimal codigoReporte = decimal.Parse(Motor.LeerConfiguracion2("CCI_CODREP", "10653"));
            // The request's user column is text, so the employee code is compared as a string.
            string usuario = codEmpleado.ToString();
            return _contexto.Peticion_MPE
                .Where(x => x.CODREPORTE == codigoReporte && x.USUARIO == usuario)
                .OrderByDescending(x => x.FECHAINI)
                .Select(x => new global::EvbeLio.PE.Modelo.PeticionArchivoCertCes_M
                {
                    CodPeticion = x.CODPETICION,
                    FechaIni = x.FECHAINI,
                    Peticion = x.PETICION,
                    Estado = x.ESTADO,
                    EstadoDescripcion = x.ESTADODESCRIPCION
                }).ToList();
        }

        /// <summary>
        /// Guarda la petición con el código de la secuencia global "Peticion" y lo devuelve.
        /// </summary>
        public decimal InsertarPeticion(global::FendaNo.Modelo.PE.Peticion_MPE peticion)
        {
            // The code is set before Add, so the value returned is the one that was stored.
            peticion.CODPETICION = Convert.ToDecimal(Motor.ValorSecuenciaGlobal("Peticion"));
            _contexto.Peticion_MPE.Add(peticion);
            _contexto.SaveChanges();
            return peticion.CODPETICION;
        }

        public global::FendaNo.Modelo.Particular.FM.Empleado_MPP ObtenerDatosEmpleado(decimal codEmpleado)
        {
            return _contexto.Empleado_MPP.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado);
        }

        public decimal ObtenerConsecutivoAsignado(decimal codEntidad)
        {
            decimal consecutivo = 0;
            // The Any check keeps Max from running over an empty set. With no rows the result is
            // 1; with codes 3 and 7 for the entity it is 8.
            if (_contexto.AsignadoIntCesantias_MFM.Any(x => x.CODENTIDAD == codEntidad))
            {
                consecutivo = _contexto.AsignadoIntCesantias_MFM.Where(x => x.CODENTIDAD == codEntidad).Max(x => x.CODASIGNADO);
            }
            return ++consecutivo;
        }

        public AsignadoIntCesantias_MFM SeleccionarAsignado(decimal codEntidad, decimal codAsignado)
        {
            return _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado);
        }

        public AsignadoIntCesantias_MFM SeleccionarAsignado(decimal codEmpleado, DateTime fecha)
        {
            return _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODEMPLEADO == codEmpleado && x.FECHA == fecha);
        }

        public void InsertarAsignado(List<AsignadoIntCesantias_MFM> lista)
        {
            // Input rows that repeat an employee and date pair are reduced to the first one.
            var distintos = lista.GroupBy(x => new { x.CODEMPLEADO, x.FECHA }).Select(g => g.First()).ToList();
            var codEmpleados = distintos.Select(x => x.CODEMPLEADO).Distinct().ToList();
            // Existing pairs are fetched in one query for all the batch's employees, then compared
            // in memory.
            var consulta = _contexto.AsignadoIntCesantias_MFM.Where(a => codEmpleados.Contains(a.CODEMPLEADO));
            var existentesBD = consulta
                .Select(a => new { a.CODEMPLEADO, a.FECHA })
                .ToList();
            // For example, if (E1, March) is already stored, only (E1, April) from a batch holding
            // both is inserted.
            var nuevos = distintos
                .Where(l => !existentesBD.Any(e => e.CODEMPLEADO == l.CODEMPLEADO && e.FECHA == l.FECHA)).ToList();
            // When nothing is new, no save is made.
            if (nuevos.Any())
            {
                _contexto.AsignadoIntCesantias_MFM.AddRange(nuevos);
                _contexto.SaveChanges();
            }
        }

        public void ConfirmarAsignado(decimal codEntidad, decimal codAsignado)
        {
            var asignado = _contexto.AsignadoIntCesantias_MFM.FirstOrDefault(x => x.CODENTIDAD == codEntidad && x.CODASIGNADO == codAsignado);
            // An unknown entity and code pair is ignored without error.
            if (asignado != null)
            {
                asignado.CODESTADOASIGNADO = 5; // Confirmado
                // The confirmation time is the server's local time.
                asignado.FECHACONFIRMACION = DateTime.Now;
                _contexto.SaveChanges();
            }
        }

        #endregion Métodos
    }
}
