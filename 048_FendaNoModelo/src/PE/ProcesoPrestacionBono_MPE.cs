/*
 * Records a bono prestación at a bono process step, with step state, bono prestación state and the
 * creation and modification audit fields.
 */
using System;

namespace FendaNo.Modelo.PE;

public class ProcesoPrestacionBono_MPE
{
    public decimal CODPROCESOPRESTACIONBONO { get; set; }
    public decimal CODPRESTACION { get; set; }
    public decimal CODPROCESOPASOBONO { get; set; }
    public decimal CODESTADOPASO { get; set; }
    public DateTime FECHA { get; set; }
    public string USUARIO { get; set; }
    /// <summary>
    /// FECHAMODIFICACION is nullable and stays null until the first change.
    /// </summary>
    public DateTime? FECHAMODIFICACION { get; set; }
    public string USUARIOMODIFICACION { get; set; }
    public decimal CODESTADOPRESTACIONBONO { get; set; }
}
