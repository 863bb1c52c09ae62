// Stand-in for 2D Toolkit's tk2dUITouch: the touch handed to tk2dUIItem.Press (the game only passes default).
public struct tk2dUITouch {
}
