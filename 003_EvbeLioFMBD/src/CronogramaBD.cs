using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.FM.BD.Contexto;
using EvbeLio.FM.Modelo;
using Cronograma_MFM = FendaNo.Modelo.FM.Cronograma_MFM;
using PagoPensionadoCooperativa_MFM = FendaNo.Modelo.FM.PagoPensionadoCooperativa_MFM;
using PagoPensionadoEmbargo_MFM = FendaNo.Modelo.FM.PagoPensionadoEmbargo_MFM;
using PagoPrestacion_MFM = FendaNo.Modelo.FM.PagoPrestacion_MFM;
using PagoPresOT_MFM = FendaNo.Modelo.FM.PagoPresOT_MFM;
using PagoAuxilios_MFM = FendaNo.Modelo.FM.PagoAuxilios_MFM;

namespace EvbeLio.FM.BD
{
    /// <summary>
    /// Payment schedules (CRONOGRAMA_TFM) on the EvbeLio side: state and report date of a schedule, its batches
    /// (CRONOGRAMADET_TFM), its file requests (CRONOGRAMAARCHIVODET_TFM), the payment types, and the garnishment and
    /// cooperative payments of pensioners assigned to it. Selection by text code follows FendaNo.BD.FM.CronogramaBD.
    /// </summary>
    public partial class CronogramaBD : EVROLIN.HG.BD.BaseBD
    {
        private FMContexto _FMContexto;

        public CronogramaBD(EVROLIN.HG.BD.Motor motor) : base(motor)
        {
            _FMContexto = new FMContexto(Motor);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _FMContexto.Dispose();
            }

            _FMContexto = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text code is year (4), month (2) and identifier, e.g. "202403AB1" gives 2024, 3 and "AB1".
        /// </summary>
        public Cronograma_MFM Seleccionar(string codCronogramaTexto)
        {
            var vigencia = Convert.ToDecimal(codCronogramaTexto.Substring(0, 4));
            var mes = Convert.ToDecimal(codCronogramaTexto.Substring(4, 2));
            var identificador = codCronogramaTexto.Substring(6);

            return _FMContexto.Cronograma_MFM.FirstOrDefault(x => x.VIGENCIA == vigencia && x.MES == mes && x.IDENTIFICADOR == identificador);
        }

        public void ActualizarEstadoCronograma(string codCronogramaTexto, EnumEstadoCronogramaFM estado)
        {
            Cronograma_MFM cronograma = Seleccionar(codCronogramaTexto);
            if (cronograma == null)
                throw new ApplicationException("No se encontro el cronograma " + codCronogramaTexto);

            cronograma.CODESTADOCRONOGRAMA = (decimal)estado;
            _FMContexto.SaveChanges();
        }

        public void ActualizarCronogramaFechaReportado(string codCronogramaTexto, DateTime fechaReportado)
        {
            Cronograma_MFM cronograma = Seleccionar(codCronogramaTexto);
            if (cronograma == null)
                throw new ApplicationException("No se encontro el cronograma " + codCronogramaTexto);

            cronograma.FECHAREPORTADO = fechaReportado;
            _FMContexto.SaveChanges();
        }

        public List<TipoPago_MFM> CargarTipoPagoLista()
        {
            return _FMContexto.TipoPago_MFM.ToList();
        }

        #region Detalle del cronograma

        public List<CronogramaDet_MFM> SeleccionarCronogramaDetLista(decimal codCronograma)
        {
            return _FMContexto.CronogramaDet_MFM.Where(x => x.CODCRONOGRAMA == codCronograma).ToList();
        }

        /// <summary>
        /// Before a new run: the batches that did not end in T are deleted, so their numbers are taken again; the
        /// finished ones stay.
        /// </summary>
        public void EliminarParaIniciarCronogramaDet(decimal codCronograma)
        {
            var lista = _FMContexto.CronogramaDet_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO != "T").ToList();
            _FMContexto.CronogramaDet_MFM.RemoveRange(lista);
            _FMContexto.SaveChanges();
        }

        public void InsertarCronogramaDet(decimal codCronograma, decimal consecutivo, decimal cantidad, decimal numVinculacionIni, decimal numVinculacionFin)
        {
            _FMContexto.CronogramaDet_MFM.Add(new CronogramaDet_MFM()
            {
                CODCRONOGRAMA = codCronograma,
                CONSECUTIVO = consecutivo,
                CANTIDAD = cantidad,
                NUMVINCULACIONINI = numVinculacionIni,
                NUMVINCULACIONFIN = numVinculacionFin,
                ESTADO = "P",
                FECHA = DateTime.Now
            });
            _FMContexto.SaveChanges();
        }

        public void ActualizarCronogramaDet(decimal codCronograma, decimal consecutivo, string estado, string mensaje)
        {
            var det = _FMContexto.CronogramaDet_MFM.FirstOrDefault(x => x.CODCRONOGRAMA == codCronograma && x.CONSECUTIVO == consecutivo);
            if (det != null)
            {
                det.ESTADO = estado;
                det.MENSAJE = mensaje;
                det.FECHA = DateTime.Now;
                _FMContexto.SaveChanges();
            }
        }

        public void InsertarCronogramaArchivoDet(decimal codCronograma, decimal codPeticionPadre, decimal codPeticionHijo)
        {
            _FMContexto.CronogramaArchivoDet_MFM.Add(new CronogramaArchivoDet_MFM()
            {
                CODCRONOGRAMA = codCronograma,
                CODPETICIONPADRE = codPeticionPadre,
                CODPETICIONHIJO = codPeticionHijo
            });
            _FMContexto.SaveChanges();
        }

        #endregion

        #region Pagos de pensionados: embargos y cooperativas

        public void AgregarPagoPensionadoEmbargo(PagoPensionadoEmbargo_MFM pagoPensionadoEmbargo)
        {
            _FMContexto.PagoPensionadoEmbargo_MFM.Add(pagoPensionadoEmbargo);
            _FMContexto.SaveChanges();
        }

        public void AgregarPagoPensionadoCooperativa(PagoPensionadoCooperativa_MFM pagoPensionadoCooperativa)
        {
            _FMContexto.PagoPensionadoCooperativa_MFM.Add(pagoPensionadoCooperativa);
            _FMContexto.SaveChanges();
        }

        public List<PagoPensionadoEmbargo_MFM> CargarPagoPensionadoEmbargo(decimal codCronograma, string estado)
        {
            return _FMContexto.PagoPensionadoEmbargo_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == estado).ToList();
        }

        public List<PagoPensionadoCooperativa_MFM> CargarPagoPensionadoCooperativa(decimal codCronograma, string estado)
        {
            return _FMContexto.PagoPensionadoCooperativa_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == estado).ToList();
        }

        /// <summary>
        /// Marks the payment as reported (R) and stamps the time, as CronogramaPensionadoBD.ActualizarReportadoPago does
        /// for the pensions; ReversarPagoPensionadoEmbargo sets A again.
        /// </summary>
        public void ActualizarReportadoPagoEmbargo(string codNomina, decimal codTipoDocumento, string numeroDocumento, string codTipoCuenta, string numeroCuenta)
        {
            var pago = _FMContexto.PagoPensionadoEmbargo_MFM.FirstOrDefault(x => x.CODNOMINA == codNomina && x.CODTIPODOCUMENTO == codTipoDocumento
                && x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPOCUENTA == codTipoCuenta && x.NUMEROCUENTA == numeroCuenta);
            if (pago != null)
            {
                pago.ESTADO = "R";
                pago.FECHAREPORTADO = DateTime.Now;
                _FMContexto.SaveChanges();
            }
        }

        public void ActualizarReportadoPagoCooperativa(string codNomina, decimal codTipoDocumento, string numeroDocumento, string codTipoCuenta, string numeroCuenta)
        {
            var pago = _FMContexto.PagoPensionadoCooperativa_MFM.FirstOrDefault(x => x.CODNOMINA == codNomina && x.CODTIPODOCUMENTO == codTipoDocumento
                && x.NUMERODOCUMENTO == numeroDocumento && x.CODTIPOCUENTA == codTipoCuenta && x.NUMEROCUENTA == numeroCuenta);
            if (pago != null)
            {
                pago.ESTADO = "R";
                pago.FECHAREPORTADO = DateTime.Now;
                _FMContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Paid rows (P) can't be reversed: their count comes back as the error text; empty when the schedule can be
        /// reversed.
        /// </summary>
        public string ValidarParaReversarPagoPensionadoEmbargo(decimal codCronograma)
        {
            int pagados = _FMContexto.PagoPensionadoEmbargo_MFM.Count(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "P");
            return pagados > 0 ? string.Format("El cronograma tiene {0} embargos pagados, no es posible reversar", pagados) : string.Empty;
        }

        public string ValidarParaReversarPagoPensionadoCooperativa(decimal codCronograma)
        {
            int pagados = _FMContexto.PagoPensionadoCooperativa_MFM.Count(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "P");
            return pagados > 0 ? string.Format("El cronograma tiene {0} cooperativas pagadas, no es posible reversar", pagados) : string.Empty;
        }

        /// <summary>
        /// Reported rows (R) of the schedule go back to assigned (A) and lose their report date, as
        /// CronogramaPensionadoBD.ReversarPagos does for the pensions.
        /// </summary>
        public void ReversarPagoPensionadoEmbargo(decimal codCronograma)
        {
            foreach (var pago in _FMContexto.PagoPensionadoEmbargo_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "R").ToList())
            {
                pago.ESTADO = "A";
                pago.FECHAREPORTADO = null;
            }
            _FMContexto.SaveChanges();
        }

        public void ReversarPagoPensionadoCooperativa(decimal codCronograma)
        {
            foreach (var pago in _FMContexto.PagoPensionadoCooperativa_MFM.Where(x => x.CODCRONOGRAMA == codCronograma && x.ESTADO == "R").ToList())
            {
                pago.ESTADO = "A";
                pago.FECHAREPORTADO = null;
            }
            _FMContexto.SaveChanges();
        }

        #endregion

        /// <summary>
        /// Benefit payments marked for removal (R): FendaNo's PagoPrc.RemoverPagoPrestacion marks them before it queues
        /// RemoverPagoPrestacionPrc, which reads them here.
        /// </summary>
        public List<PagoPrestacion_MFM> CargarRemoverPagoPrestacionLista()
        {
            return _FMContexto.PagoPrestacion_MFM.Where(x => x.ESTADO == "R").ToList();
        }

        /// <summary>
        /// Takes the benefit out of its schedule: its PAGOPRESTACION_TFM row is deleted.
        /// </summary>
        public void EliminarAsignarPagoPrestacion(decimal codPrestacionEconomica)
        {
            var pago = _FMContexto.PagoPrestacion_MFM.FirstOrDefault(x => x.CODPRESTACIONECONOMICA == codPrestacionEconomica);
            if (pago != null)
            {
                _FMContexto.PagoPrestacion_MFM.Remove(pago);
                _FMContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Other-procedure payments marked for removal (R): FendaNo's PagoPrc marks them before it queues RemoverPagoOTPrc.
        /// </summary>
        public List<PagoPresOT_MFM> CargarRemoverPagoOTLista()
        {
            return _FMContexto.PagoPresOT_MFM.Where(x => x.ESTADO == "R").ToList();
        }

        /// <summary>
        /// Takes the beneficiary's payment out of its schedule: its PAGOPRESOT_TFM row is deleted.
        /// </summary>
        public void EliminarAsignarPagoOT(decimal codPrestacion, decimal codBeneficiarioOT)
        {
            var pago = _FMContexto.PagoPresOT_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODBENEFICIARIOOT == codBeneficiarioOT);
            if (pago != null)
            {
                _FMContexto.PagoPresOT_MFM.Remove(pago);
                _FMContexto.SaveChanges();
            }
        }

        /// <summary>
        /// Aid payments marked for removal (R), read by RemoverPagoAuxiliosPrc as the benefit and OT ones are.
        /// </summary>
        public List<PagoAuxilios_MFM> CargarParaRemoverPagoAuxiliosLista()
        {
            return _FMContexto.PagoAuxilios_MFM.Where(x => x.ESTADO == "R").ToList();
        }

        /// <summary>
        /// Takes the aid beneficiary's payment out of its schedule: its PAGOAUXILIOS_TFM row is deleted.
        /// </summary>
        public void EliminarAsignacionPagoAuxilios(decimal codPrestacion, decimal codAuxilioBeneficiario)
        {
            var pago = _FMContexto.PagoAuxilios_MFM.FirstOrDefault(x => x.CODPRESTACION == codPrestacion && x.CODAUXILIOBENEFICIARIO == codAuxilioBeneficiario);
            if (pago != null)
            {
                _FMContexto.PagoAuxilios_MFM.Remove(pago);
                _FMContexto.SaveChanges();
            }
        }
    }
}
