/*
 * Read-only queries over the pension benefit process: the step catalog, processes of one benefit,
 * benefit states and affiliates, using contexts taken from the Motor. Each method runs one LINQ
 * query, materialized with ToList or FirstOrDefault, so single lookups return null when nothing
 * matches.
 */
using System.Linq;
using System.Collections.Generic;
using FendaNo.Modelo;
using FendaNo.Modelo.FM;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.TO;

namespace FendaNo.BD.PE.TO
{
    public partial class ProcesoPrestacionPensionBD_TO : BaseBD
    {
        private readonly Contexto.TO.PEPrestacionContexto_TO _contexto;
        private readonly Contexto.PEContexto _peContexto;
        private readonly Contexto.FMContexto _fmContexto;

        /// <summary>
        /// Contexts are shared from the Motor, so these queries see whatever those contexts hold.
        /// </summary>
        public ProcesoPrestacionPensionBD_TO(Motor motor) : base(motor)
        {
            _contexto = motor.PEPrestacionContexto_TO;
            _peContexto = motor.PEContexto;
            _fmContexto = motor.FMContexto;
        }

        public List<ProcesoPasoPension_MPE> SeleccionarProcesoPasos()
        {
            return _peContexto.ProcesoPasoPension_MPE.ToList();
        }

        /// <summary>
        /// Yields an empty list, not null, when the benefit has no processes.
        /// </summary>
        public List<ProcesoPrestacionPension_MPE> SeleccionarProcesoPrestacion(decimal codPrestacion)
        {
            return _peContexto.ProcesoPrestacionPension_MPE.Where(x => x.CODPRESTACION == codPrestacion).ToList();
        }

        public EstadoPrestacionPension_MPE SeleccionarEstadoPension(decimal codEstadoPrestacionPension)
        {
            return _peContexto.EstadoPrestacionPension_MPE.FirstOrDefault(x => x.CODESTADOPRESTACIONPENSION == codEstadoPrestacionPension);
        }

        public ProcesoPrestacionPension_MPE Seleccionar(decimal codProcesoPrestacionPension)
        {
            return _peContexto.ProcesoPrestacionPension_MPE.FirstOrDefault(x => x.CODPROCESOPRESTACIONPENSION == codProcesoPrestacionPension);
        }

        /// <summary>
        /// Returns the whole affiliate row for the first matching document number, or null.
        /// </summary>
        public Afiliado_MFM ObtenerCodEntidad(string numeroDocumento)
        {
            Afiliado_MFM dato = _fmContexto.Afiliado_MFM.FirstOrDefault(x => x.NUMERODOCUMENTO == numeroDocumento);
            return dato;
        }
    }
}
