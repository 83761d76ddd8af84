/*
 * Declares an empty class Class1 in namespace SSBD.
 */
namespace SSBD
{
  public  class Class1
    {
    }

}
