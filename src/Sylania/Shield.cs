/*
 * OneTrickElement with an Owner index, which Nipper checks to spare shields of its own owner.
 */
namespace Sylania
{
    public class Shield : OneTrickElement
    {
        public int Owner;
    }
}
