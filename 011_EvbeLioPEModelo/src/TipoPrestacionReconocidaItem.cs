/*
 * Holds a type code, name, date and number, and builds a read-only label: name, then short
 * current-culture date and number in parentheses.
 */
using System;

namespace EvbeLio.PE.Modelo
{
  public class TipoPrestacionReconocidaItem
  {
    public string CodTipoPrestacion { get; set; }
    public string TipoPrestacion { get; set; }
    public DateTime FechaAA { get; set; }
    public string NumeroAA { get; set; }
    public string Descripcion { get => TipoPrestacion + " (" + FechaAA.ToShortDateString() + " - " + NumeroAA + ")"; }
  }
}
