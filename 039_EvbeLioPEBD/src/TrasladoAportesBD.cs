/*
 * Reads and writes the Prestacion_MPE table family and its related process, state, document and
 * AFP tables through one EF context held for the object's life. Keys are made by reading the
 * current maximum and adding one, so each insert saves at once and the next key read sees it.
 * CrearPrestacionTraslado runs the writes in one transaction. The main row gets its code first,
 * and that code is copied onto every dependent row before those rows are inserted.
 */
using EVROLIN.HG.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.CL.Modelo;
using LinqKit;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.Modelo;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using EVROLIN.HG.Comun;
using System.Data.SqlClient;
using System.Data.Entity.Core.Metadata.Edm;
using EvbeLio.PE.BD.Contexto;
using System.Linq.Dynamic.Core;
using EvbeLio.PP.Modelo;
using FendaNo.Modelo.PE;
using AFP_MH = EvbeLio.HG.Modelo.AFP_MH;

namespace EvbeLio.PE.BD
{
    public partial class TrasladoAportesBD : BaseBD
    {
        /// <summary>
        /// Every method uses this context. It is created in the constructor from the Motor,
        /// disposed in Dispose and then set to null.
        /// </summary>
        private PEPrestacionContexto _contexto;

        private HistoriaLabConsolidadaContexto _historiaLabConsolidadaContexto;


        public TrasladoAportesBD(Motor MotorBD) : base(MotorBD)
        {
            _contexto = new PEPrestacionContexto(Motor);
            _historiaLabConsolidadaContexto = new HistoriaLabConsolidadaContexto(Motor);
        }


        #region BaseBD


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _contexto.Dispose();
            }

            _contexto = null;

            base.Dispose(disposing);
        }

        #endregion



        public List<ProcesoPasoTraslado_MPE> SeleccionarProcesoPasos()
        {

            var datosResult = _contexto.ProcesoPasoTraslado_MPE.Select(PP => PP).ToList();
            return datosResult;
        }

        public AFP_MH ObtenerInformacionAFPXCodExterno(string codExterno)
        {
            // Links the AFP row to the external user through the AFP document number stored on the
            // user. Returns null when the code matches no user or no AFP.
            var consulta = (
                 from a in _contexto.AFP_MH
                 join ue in _contexto.UsuarioExterno_MPE
                 on a.NUMERODOCUMENTO equals ue.NUMERODOCUMENTOAFP
                 where ue.NUMERODOCUMENTO == codExterno
                 select a
             ).FirstOrDefault();

            return consulta;

        }


        public decimal ObtenerConsecutivo()
        {
            decimal res = default(decimal);

            // Configuration chooses the numbering mode: the value "S" turns on the search for
            // unused codes, and any other value or an absent setting keeps max-plus-one numbering.
            var buscarEspParam = Motor.LeerConfiguracion2("BuscarEspacionPres", "N");
            var buscarEspacion = buscarEspParam == "S";
            decimal nroSolIniBusqEsp = Convert.ToDecimal(Motor.LeerConfiguracion2("IniBusqEspaciosPresGen", "0"));
            var minNumeroSolicitudStr = Motor.LeerConfiguracion(6305, "1000");
            decimal minNumeroSolicitud = Convert.ToDecimal(minNumeroSolicitudStr);



            if (!buscarEspacion)
            {
                if (_contexto.Prestacion_MPE.Any())
                    res = _contexto.Prestacion_MPE.Max(x => x.CODPRESTACION);
                // Example: with a highest code of 950 and a minimum of 1000 the result is 1001. A
                // highest code of 1200 gives 1201. An empty table gives 0, which is raised to
                // 1000, so the result is 1001.
                res = res >= minNumeroSolicitud ? res : minNumeroSolicitud;
                return res + 1;
            }
            else
            {
                // In search mode an empty table returns 1 directly, and the configured minimum is
                // not applied.
                if (!_contexto.Prestacion_MPE.Any())
                    return (res + 1);
                var prestacionEconomicaBD = new PrestacionEconomicaBD(Motor);
                // Codes used by benefits and by process rows are both passed as taken, together
                // with the configured start and minimum. The search result is returned unchanged.
                var nroReservas = _contexto.Prestacion_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var nroDeRbms = _contexto.ProcesoPrestacionTraslado_MPE.Select(x => x.CODPRESTACION).ToHashSet();
                var espacioDisponible = prestacionEconomicaBD.BuscarEspaciosCodPrestacion(nroReservas, "PresGeneral", nroSolIniBusqEsp, minNumeroSolicitud, nroDeRbms);

                return espacioDisponible;
            }

        }



        public decimal CrearPrestacionTraslado(Prestacion_MPE prestacion, PrestacionInfo_MPE prestacionInfo, PrestacionTraslado_MPE prestacionTraslado, ProcesoPrestacionTraslado_MPE procesoPrestacion, List<RegistroSemanasTraslado_MPE> registroSemanas)
        {
            // Each insert below saves on its own, but nothing is committed until Commit. If an
            // exception leaves the using block before Commit, disposing the transaction rolls
            // everything back.
            using (var tran = _contexto.Database.BeginTransaction())
            {
                // Must run first because it assigns CODPRESTACION, which each dependent row then
                // copies.
                Insertar(prestacion);

                prestacionInfo.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionInfo(prestacionInfo);
                prestacionTraslado.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarPrestacionTraslado(prestacionTraslado);
                procesoPrestacion.CODPRESTACION = prestacion.CODPRESTACION;
                InsertarProcesoPrestacion(procesoPrestacion);
                InsertarRegistroSemanas(registroSemanas, prestacion.CODPRESTACION);

                tran.Commit();

                return prestacion.CODPRESTACION;
            }
        }

        public void Insertar(Prestacion_MPE modelo)
        {
            // Overwrites any code the caller has already set.
            modelo.CODPRESTACION = ObtenerConsecutivo();

            _contexto.Prestacion_MPE.Add(modelo);
            _contexto.SaveChanges();
        }

        public void InsertarRegistroSemanas(List<RegistroSemanasTraslado_MPE> registroSemanas, decimal codPrestacion)
        {
            // Saving inside the loop is required because each key is read from the database
            // maximum; saving only once at the end would give every item the same code. An empty
            // list inserts nothing.
            foreach (var item in registroSemanas)
            {
                item.CODREGISTROSEMENASTRASLADO = ObtenerConsecutivoRegistroSemanasTraslado();
                item.CODPRESTACION = codPrestacion;
                _contexto.RegistroSemanasTraslado_MPE.Add(item);
                _contexto.SaveChanges();
            }
        }

        public decimal ObtenerConsecutivoRegistroSemanasTraslado()
        {
            decimal res = default(decimal);

            // An empty table gives 1; otherwise the result is the highest code plus one, for
            // example 41 after 40.
            if (_contexto.RegistroSemanasTraslado_MPE.Any())
                res = _contexto.RegistroSemanasTraslado_MPE.Max(x => x.CODREGISTROSEMENASTRASLADO);
            return (res + 1);
        }

        public void InsertarPrestacionInfo(PrestacionInfo_MPE modelo, PEPrestacionContexto contexto = null)
        {
            // Lets a caller write through its own context; when none is passed, the shared context
            // is used.
            if (contexto == null) contexto = _contexto;

            contexto.PrestacionInfo_MPE.Add(modelo);

            contexto.SaveChanges();
        }


        public void InsertarPrestacionTraslado(PrestacionTraslado_MPE modelo, PEPrestacionContexto contexto = null)
        {
            if (contexto == null) contexto = _contexto;

            contexto.PrestacionTraslado_MPE.Add(modelo);

            contexto.SaveChanges();
        }


        public decimal ObtenerActualCodProcesoPrestacion(decimal codPrestacion)
        {
            // Returns the latest process row of a benefit, taken as its highest process code. When
            // the benefit has no process rows, the non-nullable Max fails instead of returning
            // zero.
            var res = _contexto.ProcesoPrestacionTraslado_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .Max(x => x.CODPROCESOPRESTACIONTRASLADO);

            return res;
        }

        public decimal ObtenerConsecutivoProcesoPrestacionTraslado()
        {
            decimal res = default(decimal);

            if (_contexto.ProcesoPrestacionTraslado_MPE.Any())
                res = _contexto.ProcesoPrestacionTraslado_MPE.Max(x => x.CODPROCESOPRESTACIONTRASLADO);
            return (res + 1);
        }

        public void InsertarProcesoPrestacion(ProcesoPrestacionTraslado_MPE procesoPrestacion)
        {
            // The key, timestamp and user are always set here and replace any caller values. The
            // user comes from the engine certificate.
            procesoPrestacion.CODPROCESOPRESTACIONTRASLADO = ObtenerConsecutivoProcesoPrestacionTraslado();
            procesoPrestacion.FECHA = DateTime.Now;
            procesoPrestacion.USUARIO = Motor.Certificado.Usuario;
            _contexto.ProcesoPrestacionTraslado_MPE.Add(procesoPrestacion);
            _contexto.SaveChanges();
        }

        public List<ProcesoPrestacionTraslado_MPE> SeleccionarProcesosPrestacion(decimal codPrestacion)
        {
            // Rows are ordered by state code, not by process code or date.
            var res = _contexto.ProcesoPrestacionTraslado_MPE
                .Where(x => x.CODPRESTACION == codPrestacion)
                .OrderBy(x => x.CODESTADOPRESTACIONTRASLADO).ToList();

            return res;
        }

        public ProcesoPrestacionTraslado_MPE Seleccionar(decimal codProcesoPrestacionTraslado)
        {
            var res = _contexto.ProcesoPrestacionTraslado_MPE
                .FirstOrDefault(x => x.CODPROCESOPRESTACIONTRASLADO == codProcesoPrestacionTraslado);

            return res;
        }

        public string SeleccionarEstadoPrestacion(decimal codEstadoPrestacion)
        {
            // The state code must exist: a missing row makes FirstOrDefault return null, and
            // reading the property then throws.
            var res = _contexto.EstadoPrestacionTraslado_MPE
                .FirstOrDefault(x => x.CODESTADOPRESTACIONTRASLADO == codEstadoPrestacion).ESTADOPRESTACIONTRASLADO;

            return res;
        }

        public PrestacionTraslado_MPE SeleccionarTraslado(decimal codPrestacion)
        {
            var res = _contexto.PrestacionTraslado_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion);

            return res;
        }


        public TrasladoDocumento_MPE BuscarDocumento(decimal codPrestacion, decimal codTipoDocumento)
        {
            // Returns null when the benefit has no document of that type, and the first match if
            // there are several.
            var res = _contexto.TrasladoDocumento_MPE
                .FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODTIPODOCUMENTOPRE == codTipoDocumento);

            return res;
        }
    }
}
