// The namespaces that the tree view's files name only in using directives; they hold no types here.
namespace C1.Util.Internal { }
