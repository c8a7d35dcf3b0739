/*
 * Stand-in for Engraver.dll, the engraver's native motion-packet generator that ServoGUI's MotionControl calls
 * (GenerateMotionData, PackagePath; Cdecl). It computes the motion from its inputs and packs it into the FPGA's
 * 14-byte motion packets (002's vmdefs.BYTESPERPACKET), which the control-service stand-in decodes and runs.
 *
 * A motion packet: seven little-endian 16-bit words (each within vmdefs.MAX_WORD_LIMIT):
 *   word 0    control: bits 0-1 X direction, bits 2-3 Y direction (vmdefs NO_MOVE 0, POS_MOVE 1, NEG_MOVE 2),
 *             bit 4 raster mode (vmdefs RASTERMODE), bits 8-9 lasers (vmdefs TOP_LASER_ON 256, BOTTOM_LASER_ON 512)
 *   word 1, 2 X and Y positions moved per step (a position is a quarter mil, vmdefs FOURTHOUGRID)
 *   word 3    steps: 1, or with packet compression the number of equal steps that follow each other
 *   word 4, 5 dwell of each step in machine ticks of 20 ns (vmdefs NEXMACHINE_CLOCK), low word first
 *   word 6    0
 * Dwells handed back to the caller are in nanoseconds, one per step (as ServoGUI's ZGraph reads them).
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define PACKET_SIZE 14
#define MAX_WORD 0xffff
#define NS_PER_TICK 20.0
#define STEPS_PER_MIL 4
#define POS_MOVE 1
#define NEG_MOVE 2
#define RASTER_MODE_BIT 16
#define TOP_LASER_ON 256
#define BOTH_LASERS_ON 768

enum Axis { XAxis, YAxis, XYAxis, XRaster };   /* MotionControl.Motion */

typedef struct
{
    unsigned char *buffer;
    int size;
    int length;
    int packets;
    int compress;
} Packer;

static unsigned word(const unsigned char *packet, int i)
{
    return packet[2 * i] | packet[2 * i + 1] << 8;
}

static void setWord(unsigned char *packet, int i, unsigned value)
{
    packet[2 * i] = value & 0xff;
    packet[2 * i + 1] = value >> 8 & 0xff;
}

static int direction(int steps)
{
    return steps > 0 ? POS_MOVE : steps < 0 ? NEG_MOVE : 0;
}

/* One step: dx, dy positions (signed) after a dwell of ticks; merged into the last packet when compressing. */
static void put(Packer *p, int dx, int dy, unsigned ticks, unsigned flags)
{
    unsigned control = direction(dx) | direction(dy) << 2 | flags;
    unsigned char *last = p->length > 0 ? p->buffer + p->length - PACKET_SIZE : NULL;
    if (p->compress && last && word(last, 0) == control && word(last, 1) == (unsigned)abs(dx) &&
        word(last, 2) == (unsigned)abs(dy) && (word(last, 4) | word(last, 5) << 16) == ticks &&
        word(last, 3) < MAX_WORD)
    {
        setWord(last, 3, word(last, 3) + 1);
        return;
    }
    if (p->length + PACKET_SIZE > p->size)
    {
        return;
    }
    unsigned char *packet = p->buffer + p->length;
    memset(packet, 0, PACKET_SIZE);
    setWord(packet, 0, control);
    setWord(packet, 1, abs(dx));
    setWord(packet, 2, abs(dy));
    setWord(packet, 3, 1);
    setWord(packet, 4, ticks);
    setWord(packet, 5, ticks >> 16);
    p->length += PACKET_SIZE;
    p->packets++;
}

/*
 * The move: a ramp of T seconds up to velocity V, cruise, the same ramp down. In the ramp the acceleration rises to A
 * in tj = J*T/2 (linearly), holds for (1-J)*T and falls in tj, so V = A*T*(1 - J/2) (as
 * MotionControl computes the maximal acceleration) and the ramp covers V*T/2.
 */
typedef struct
{
    double velocity, ramp, acceleration, jerkTime, total, distance;
} Profile;

/* Distance covered t seconds into the ramp up, for t up to half the ramp. */
static double firstHalfOfRamp(const Profile *p, double t)
{
    double tj = p->jerkTime, a = p->acceleration;
    double t1 = t < tj ? t : tj;
    double s = tj <= 0 ? 0 : a * t1 * t1 * t1 / (6 * tj);
    return t <= tj ? s : s + a * tj / 2 * (t - tj) + a * (t - tj) * (t - tj) / 2;
}

/* The ramp's second half mirrors its first: v(T - t) = V - v(t). */
static double rampUp(const Profile *p, double t)
{
    return t <= p->ramp / 2 ? firstHalfOfRamp(p, t)
                            : p->velocity * p->ramp / 2 - p->velocity * (p->ramp - t) + firstHalfOfRamp(p, p->ramp - t);
}

static double position(const Profile *p, double t)
{
    if (t >= p->total)
        return p->distance;
    if (t > p->total - p->ramp)
        return p->distance - rampUp(p, p->total - t);
    if (t > p->ramp)
        return p->velocity * (t - p->ramp / 2);
    return rampUp(p, t);
}

int GenerateMotionData(int nType, int nAxis, int nDistanceInMils, double dGivenVelocity, int nPercentJerk,
                       double dTime2Ramp, int bPacketCompression, int *m_nPacketCount, unsigned char *Buffer,
                       int nBuffSize, unsigned int *Dwells, int *nDwells, int bFireLaser, int bSineFunction,
                       int nMargin)
{
    Packer packer = { Buffer, nBuffSize, 0, 0, bPacketCompression };
    int steps = abs(nDistanceInMils) * STEPS_PER_MIL;
    int sign = nDistanceInMils < 0 ? -1 : 1;
    int dx = nAxis == YAxis ? 0 : sign;
    int dy = nAxis == YAxis || nAxis == XYAxis ? sign : 0;
    unsigned mode = nAxis == XRaster ? RASTER_MODE_BIT : 0;
    int margin = nMargin * STEPS_PER_MIL;
    int dwells = 0;

    *m_nPacketCount = 0;
    if (steps == 0 || dGivenVelocity <= 0)
    {
        *nDwells = 0;
        return 0;
    }

    /* In inches and seconds; a move too short to reach the velocity ramps as steeply and turns at its middle. */
    double jerk = nPercentJerk < 0 ? 0 : nPercentJerk > 100 ? 1 : nPercentJerk / 100.0;
    Profile p = { dGivenVelocity, dTime2Ramp > 0 ? dTime2Ramp : 0, 0, 0, 0, steps / (1000.0 * STEPS_PER_MIL) };
    if (p.velocity * p.ramp > p.distance)
    {
        p.ramp = sqrt(p.distance * p.ramp / p.velocity);
        p.velocity = p.distance / p.ramp;
    }
    p.acceleration = p.ramp > 0 ? p.velocity / (p.ramp * (1 - jerk / 2)) : 0;
    p.jerkTime = jerk * p.ramp / 2;
    p.total = p.ramp + p.distance / p.velocity;

    /* Each step's time: where the position reaches it (bisection); its dwell: the time since the step before. */
    double t = 0;
    for (int k = 1; k <= steps; k++)
    {
        double target = k / (1000.0 * STEPS_PER_MIL), low = t, high = p.total;
        for (int i = 0; i < 60 && high - low > 1e-10; i++)
        {
            double middle = (low + high) / 2;
            if (position(&p, middle) < target)
                low = middle;
            else
                high = middle;
        }
        unsigned dwell = (unsigned)llround((high - t) * 1e9 / NS_PER_TICK);
        t = high;
        if (dwells < *nDwells)
            Dwells[dwells++] = (unsigned)(dwell * NS_PER_TICK);
        unsigned laser = bFireLaser && k > margin && k <= steps - margin ? TOP_LASER_ON : 0;
        put(&packer, dx, dy, dwell, mode | laser);
    }
    *nDwells = dwells;
    *m_nPacketCount = packer.packets;
    return packer.length;
}

/* A path of a motion file: per step the X and Y positions moved, the dwell before it in ns and its laser value. */
void PackagePath(int bPacketCompression, int *Xs, int *Ys, unsigned int *Dwells, unsigned int *Laser, int nSteps,
                 unsigned char *Buffer, int *nSize)
{
    Packer packer = { Buffer, *nSize, 0, 0, bPacketCompression };
    for (int i = 0; i < nSteps; i++)
    {
        unsigned laser = Laser[i] >= TOP_LASER_ON ? Laser[i] & BOTH_LASERS_ON : Laser[i] ? TOP_LASER_ON : 0;
        put(&packer, Xs[i], Ys[i], (unsigned)llround(Dwells[i] / NS_PER_TICK), laser);
    }
    *nSize = packer.length;
}
