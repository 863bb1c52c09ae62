// Stand-in for 2D Toolkit's tk2dSprite: a plain sprite (all its state lives in tk2dBaseSprite).
public class tk2dSprite : tk2dBaseSprite {
}
