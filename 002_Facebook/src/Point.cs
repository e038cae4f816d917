/*
 * Mutable column/row pair for board coordinates; the copy constructor gives an independent
 * instance, and INVALID marks no cell.
 */
using System;

public class Point {
    public static Point INVALID = new Point(-1, -1);

    public int x = -1;
    public int y = -1;

    public Point(int x, int y) {
        this.x = x;
        this.y = y;
    }

    public Point(Point p) {
        this.x = p.x;
        this.y = p.y;
    }

    public override String ToString() {
        return String.Format("[Point] x: " + x + " y: " + y);
    }
}
