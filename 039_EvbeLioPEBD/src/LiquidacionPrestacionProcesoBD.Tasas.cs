using EvbeLio.CL.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo;
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using FendaNo.Modelo.PE;
using TasaBancaria_MPE = EvbeLio.PE.Modelo.TasaBancaria_MPE;
using TasaDTF_MPE = EvbeLio.PE.Modelo.TasaDTF_MPE;
using Fallo_M = EvbeLio.PE.Modelo.Fallo_M;

namespace EvbeLio.PE.BD
{
    public partial class LiquidacionPrestacionProcesoBD : BaseBD
    {
        /// <summary>
        /// Valida si existe la colección con el código indicado
        /// </summary>
        /// <param name="codColeccion"></param>
        /// <returns></returns>
        public bool ExisteColeccion(string codColeccion)
        {
            return _PEPrestacionContexto.Coleccion_MH.Any(x => x.CODCOLECCION == codColeccion);
        }

        /// <summary>
        /// Seleccionar el fallo de la prestación
        /// </summary>
        /// <param name="codFallo"></param>
        /// <returns></returns>
        public Fallo_M SeleccionarFallo(decimal codFallo)
        {
            // The code is matched against the benefit code, not a ruling code.
            var fallo = _contexto.Fallo_MPE.FirstOrDefault(x => x.CODPRESTACION == codFallo);

            // A Fallo_M is always returned; when no ruling exists, its properties are left as the
            // constructor sets them.
            Fallo_M Fallo = new Fallo_M();

            if (fallo != null)
            {
                Fallo.PrestacionFallo = fallo;
                Fallo.CalculoIntereses = new CalculoIntereses();
            }

            return Fallo;
        }

        /// <summary>
        /// Obtener Cesantia
        /// </summary>
        /// <param name="codPestacion"></param>
        /// <returns></returns>
        public PrestacionEconomica_MPE ObtenerCesantia(decimal codPestacion)
        {
            // Null when no severance record has this code.
            return _contextoCesantia.PrestacionEconomica_MPE.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPestacion);
        }

        /// <summary>
        /// Obtiene lista de tasas bancarias
        /// </summary>
        /// <returns></returns>
        public List<TasaBancaria_MPE> SeleccionarTasaBancariaLista()
        {
            // Loads the whole table unfiltered and unordered.
            List<TasaBancaria_MPE> ListaTasaBancariaBD = _contexto.TasaBancaria_MPE.ToList();
            return ListaTasaBancariaBD;
        }

        /// <summary>
        /// Obtiene lista de tasas DTF
        /// </summary>
        /// <returns></returns>
        public List<TasaDTF_MPE> SeleccionarTasaDTFLista()
        {
            List<TasaDTF_MPE> ListaTasaDTFBD = _contexto.TasaDTF_MPE.ToList();
            return ListaTasaDTFBD;
        }

        /// <summary>
        /// Consulta las sentencia de interes
        /// </summary>
        /// <returns></returns>
        public List<Intereses_MCL> SeleccionarSentenciaInteresLista()
        {
            List<Intereses_MCL> ListaInteresesSentencia = _contexto.Intereses_MCL.ToList();
            return ListaInteresesSentencia;
        }

        /// <summary>
        /// Obtiene la última vinculación con fecha
        /// </summary>
        /// <param name="codEmpleado"></param>
        /// <param name="fecha"></param>
        /// <returns></returns>
        public VinculacionDet_MPP ObtenerVinculacionDetFecha(decimal codEmpleado, DateTime fecha)
        {
            // Only links of type 1 or 2 with a start date on or before the date, and either no
            // end date or an end on or after it, count as active. A link starting or ending
            // exactly on the date is included.
            var retornar = _PEPrestacionContexto.VinculacionDet_MPP.Where(x => x.CODEMPLEADO == codEmpleado
            && (x.FECHAINI.HasValue && x.FECHAINI <= fecha)
            && (x.FECHAFIN == null || x.FECHAFIN >= fecha)
            && (x.TIPOREG == 1 || x.TIPOREG == 2)
                    ).OrderBy(x => x.FECHAINI.Value).ToList();
            // Sorted by ascending start, so the last item is the link that started most recently;
            // null when nothing matches.
            return retornar?.LastOrDefault();

        }

    }
}
