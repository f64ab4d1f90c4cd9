// Stand-in for the EpicTransition screen-transition package: UI_Controller imports the namespace but uses nothing of it.
namespace EpicTransition
{
}
