// Namespaces that LaunchController (Hi_Frog_Logic.Event), MessageGUI (Assets.Scripts.Developer) and
// MG7_AnswerButtons (AttributeExtensions) import without using anything from them; they are
// declared here so that those imports stay valid.
namespace Hi_Frog_Logic.Event
{
}

namespace Assets.Scripts.Developer
{
}

namespace AttributeExtensions
{
}
