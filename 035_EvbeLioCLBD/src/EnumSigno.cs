/*
 * Lists three comparison signs, each pinned to an explicit integer rather than declaration order.
 */
using System.Linq.Expressions;

namespace EvbeLio.CL.BD
{
    public enum EnumSigno { Igual = 2, Diferente = 1, In = 3}
}
