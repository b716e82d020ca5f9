/*
 * Declares one parameterless Configure method through which implementers run their setup.
 */
namespace BlankApp.Common;
public interface IConfigureService
{
    public void Configure();
}
