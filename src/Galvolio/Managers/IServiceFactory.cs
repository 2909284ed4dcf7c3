/*
 * Declares one generic lookup that returns a service of reference type T.
 */
namespace Galvolio.Managers
{
	public interface IServiceFactory
	{
		T GetServiceInternal<T>() where T : class;
	}
}
