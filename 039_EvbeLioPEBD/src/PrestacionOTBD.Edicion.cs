/*
 * Copies edits from request models onto stored records of a benefit (pension, severance, aid and
 * court ruling) and onto its beneficiary rows, then persists them through the shared `_contexto`.
 * Each benefit edit loads its record by CODPRESTACION through a selector, throws
 * ApplicationException when nothing is found, overwrites fields from the request and calls
 * SaveChanges. Only the pension edit opens an explicit transaction, because it changes two records
 * that must be saved together. The beneficiary updates ignore a missing row instead of throwing.
 */
using System;
using System.Linq;

using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.FM.Modelo;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.HG.Modelo;
using LinqKit;
using FendaNo.Modelo.PE;

namespace EvbeLio.PE.BD
{
    public partial class PrestacionOTBD : BaseBD
    {

        #region Editar Prestacion

        /// <summary>
        /// Writes both the pension record and its info record, keeping the death date on the two in
        /// step.
        /// </summary>
        public void EditarPensionInfoOT(PrestacionOTPen_MPE solicitud)
        {
            // Both lookups run before SaveChanges, so if either one throws, SaveChanges and Commit
            // are never reached and this call writes nothing.
            using (var trans = _contexto.Database.BeginTransaction())
            {

                //Prestación
                var prestacion = SeleccionarPrestacionPen(solicitud.CODPRESTACION);
                if (prestacion == null) throw new ApplicationException("Prestación no encontrada");

                // The REF-suffixed fields are copied alongside their plain counterparts, so the
                // request must carry both sets; any field left unset in the request overwrites the
                // stored value.
                prestacion.NUMVINCULACIONREF            = solicitud.NUMVINCULACIONREF;
                prestacion.FECHASTATUSREF               = solicitud.FECHASTATUSREF;
                prestacion.VALORMESADASTATUSREF         = solicitud.VALORMESADASTATUSREF;
                prestacion.FECHAEFECTIVIDADREF          = solicitud.FECHAEFECTIVIDADREF;
                prestacion.VALORMESADAREF               = solicitud.VALORMESADAREF;
                prestacion.FECHAPRESCRIPCIONREF         = solicitud.FECHAPRESCRIPCIONREF;
                prestacion.PORCENTAJECAPACIDADLABREF    = solicitud.PORCENTAJECAPACIDADLABREF;
                prestacion.FECHADICTAMENREF             = solicitud.FECHADICTAMENREF;
                prestacion.FECHAESTRUCTURACIONREF       = solicitud.FECHAESTRUCTURACIONREF;
                
                prestacion.FECHASTATUS                  = solicitud.FECHASTATUS;
                prestacion.FECHAEFECTIVIDAD             = solicitud.FECHAEFECTIVIDAD;
                prestacion.FECHAPRESCRIPCIONOT          = solicitud.FECHAPRESCRIPCIONOT;
                prestacion.PORCENTAJECAPACIDADLABORAL   = solicitud.PORCENTAJECAPACIDADLABORAL;
                prestacion.FECHADICTAMEN                = solicitud.FECHADICTAMEN;
                prestacion.FECHAESTRUCTURACION          = solicitud.FECHAESTRUCTURACION;
                prestacion.FECHAFALLECIMIENTO           = solicitud.FECHAFALLECIMIENTO;

                //Prestación Info
                var info = SeleccionarPrestacionInfo(solicitud.CODPRESTACION);
                if (info == null) throw new ApplicationException("Prestación info no encontrada");
                // FECHADECESO on the info record takes the same FECHAFALLECIMIENTO written to the
                // pension record above, so the two rows agree on the death date.
                info.FECHADECESO = solicitud.FECHAFALLECIMIENTO;


                // One SaveChanges flushes the changes to both records, and Commit follows it, so
                // both are written together or not at all.
                _contexto.SaveChanges();
                trans.Commit();
            }

        }


        /// <summary>
        /// Severance edit on a single record, so it calls SaveChanges without an explicit
        /// transaction.
        /// </summary>
        public void EditarCesantiaInfoOT(PrestacionOTCes_MPE solicitud)
        {

            //Prestación
            var prestacion = SeleccionarPrestacionCes(solicitud.CODPRESTACION);
            if (prestacion == null) throw new ApplicationException("Prestación no encontrada");

            prestacion.FECHAINICIALREF                  = solicitud.FECHAINICIALREF;
            prestacion.FECHAFINALREF                    = solicitud.FECHAFINALREF;

            prestacion.FECHAINICIAL                     = solicitud.FECHAINICIAL;
            prestacion.FECHAFINAL                       = solicitud.FECHAFINAL;
            // Besides the dates, the regime-change reason, the partial-regime code and the RP date
            // range are replaced from the request.
            prestacion.CODMOTIVOCAMREG                  = solicitud.CODMOTIVOCAMREG;
            prestacion.CODREGIMENPARCIAL                = solicitud.CODREGIMENPARCIAL;
            prestacion.RPFECHADESDE                     = solicitud.RPFECHADESDE;
            prestacion.RPFECHAHASTA                     = solicitud.RPFECHAHASTA;

            _contexto.SaveChanges();

        }


        /// <summary>
        /// Aid edit: copies the ruling date, the reduced-capacity value, the event date, the
        /// expenses value and the cause code, each in a REF and a plain form.
        /// </summary>
        public void EditarAuxilioInfoOT(PrestacionOTAux_MPE solicitud)
        {

            //Prestación
            var prestacion = SeleccionarPrestacionAux(solicitud.CODPRESTACION);
            if (prestacion == null) throw new ApplicationException("Prestación no encontrada");

            prestacion.FECHADICTAMENREF = solicitud.FECHADICTAMENREF;
            prestacion.DISMINCAPLABREF = solicitud.DISMINCAPLABREF;
            prestacion.FECHAOCEVENTOREF = solicitud.FECHAOCEVENTOREF;
            prestacion.DISMINCAPLABREF = solicitud.DISMINCAPLABREF;
            prestacion.FECHAOCEVENTOREF = solicitud.FECHAOCEVENTOREF;
            prestacion.VALORGASTOSREF = solicitud.VALORGASTOSREF;
            prestacion.FECHAOCEVENTOREF = solicitud.FECHAOCEVENTOREF;
            prestacion.CODCAUSAFALLREF = solicitud.CODCAUSAFALLREF;

            prestacion.FECHADICTAMEN = solicitud.FECHADICTAMEN;
            prestacion.DISMINCAPLAB = solicitud.DISMINCAPLAB;
            prestacion.FECHAOCEVENTO = solicitud.FECHAOCEVENTO;
            prestacion.DISMINCAPLAB = solicitud.DISMINCAPLAB;
            prestacion.FECHAOCEVENTO = solicitud.FECHAOCEVENTO;
            prestacion.VALORGASTOS = solicitud.VALORGASTOS;
            prestacion.FECHAOCEVENTO = solicitud.FECHAOCEVENTO;
            prestacion.CODCAUSAFALL = solicitud.CODCAUSAFALL;
           

            _contexto.SaveChanges();
        }


        /// <summary>
        /// Court-ruling edit: the record comes from SeleccionarFalloOT, and only the enforcement
        /// date, the writ date and the costs flag change.
        /// </summary>
        public void EditarFalloInfoOT(PrestacionOTFallo_MPE solicitud)
        {

            //Prestación
            var prestacion = SeleccionarFalloOT(solicitud.CODPRESTACION);
            if (prestacion == null) throw new ApplicationException("Prestación no encontrada");

            prestacion.FECHAEJECUTORIA = solicitud.FECHAEJECUTORIA;
            prestacion.FECHAMANDAMIENTO = solicitud.FECHAMANDAMIENTO;
            prestacion.APLICAVALORCOSTAS = solicitud.APLICAVALORCOSTAS;

            _contexto.SaveChanges();
        }

        #endregion

        #region BENEFICIARIO

       
        /// <summary>
        /// Filters on both the beneficiary code and the benefit code, so a beneficiary code that
        /// belongs to another benefit finds no row; with no match, nothing is saved and no error is
        /// raised.
        /// </summary>
        public void ActualizarBeneficiarioNoTieneDerecho(decimal codPrestacion, decimal codBeneficiario, string noTieneDerecho)
        {

            var beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == codBeneficiario && x.CODPRESTACION == codPrestacion);

            if (beneficiario != null)
            {
                // The flag is stored as the given string, with no check of its value.
                beneficiario.NOTIENEDERECHO = noTieneDerecho;

                _contexto.SaveChanges();
            }

        }

        /// <summary>
        /// Replaces the payment details and the suspension flag of one beneficiary, and looks it up
        /// in the same way as the method above.
        /// </summary>
        public void ActualizarBeneficiarioHW(BeneficiarioOT_Update model)
        {

            var beneficiario = _contexto.PrestacionOTBeneficiario.FirstOrDefault(x => x.CODPRESTACIONOTBENEFICIARIO == model.CodBeneficiario && x.CODPRESTACION == model.CodPrestacion);

            if (beneficiario != null)
            {
                beneficiario.CODTIPOPAGO = model.CodTipoPago;
                beneficiario.CODBANCO = model.CodBanco;
                // The account type is converted to text with `?.`, so a null stays null and, for
                // example, 2 is stored as "2".
                beneficiario.CODCUENTATIPO = model.CodTipoCuenta?.ToString();
                beneficiario.NUMCUENTA = model.NumeroCuenta;
                // PorcentajePago is stored as given, with no check against the percentages of the
                // benefit's other beneficiaries.
                beneficiario.PORCENTAJEPAGO = model.PorcentajePago;
                beneficiario.SUSPENDIDO = model.Suspendido;

                _contexto.SaveChanges();
            }

        }

        #endregion


    }

}
