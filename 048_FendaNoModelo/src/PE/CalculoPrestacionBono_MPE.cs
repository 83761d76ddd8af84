/*
 * Uppercase twin of CalculoPrestacionBono_M, with one property per calculated bono figure and
 * date. Any name-based mapping to this class must use these uppercase names, and the two classes
 * differ in the name of one value.
 */
using System;

namespace FendaNo.Modelo.PE
{
    public class CalculoPrestacionBono_MPE
    {
        public decimal CODCALCULOPRESTACIONBONO { get; set; }
        public decimal CODPRESTACION { get; set; }
        public decimal PORCENTAJEPR { get; set; }
        public decimal VALORPR { get; set; }
        public decimal VALORFAC1 { get; set; }
        public decimal VALORAR { get; set; }
        public decimal VALORFAC2 { get; set; }
        public decimal VALORFAC3 { get; set; }
        public decimal VALORCUOTAPARTE { get; set; }
        public string ESTADO { get; set; }
        public DateTime? FECHACORTE { get; set; }
        public decimal VALORBONOFECHACORTE { get; set; }
        /// <summary>
        /// VALORCUOTAFNPSM takes the place of ValorCuotaIxdedor in CalculoPrestacionBono_M, so a
        /// name-based copy between the two leaves this value at 0.
        /// </summary>
        public decimal VALORCUOTAFNPSM { get; set; }
        /// <summary>
        /// FECHAREDENCION is non-nullable and reads DateTime.MinValue when never assigned.
        /// </summary>
        public DateTime FECHAREDENCION { get; set; }
        public decimal TASAINTERES { get; set; }
        public decimal VALORFECHAREDENCION { get; set; }
        public DateTime? FECHAPAGO { get; set; }
        public DateTime? IPCPUTILIZADO { get; set; }

        public decimal VALORAFECHAPAGO { get; set; }
        public decimal SALARIOBASE { get; set; }
        public DateTime? FECHASALARIOBASE { get; set; }
        public DateTime? FECHACORTESALARIO { get; set; }
        public DateTime? FECHAREFERENCIA { get; set; }
    }
}
