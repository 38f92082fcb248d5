# Draws a graph processor's tab-separated data file: every column against the first one
# (elapsed time), with the header row as legend, into one image next to the data file.
# Run by BaseGraphProcessor as: gnuplot -c columns.plt <data file> <terminal>
# Reports the image it wrote as image_output=<file name> on standard output.
data = ARG1
term = (ARGC >= 2 && ARG2 ne "") ? ARG2 : "png"
image = data . "-columns." . term

eval "set terminal " . term . " size 1280,720"
set termoption noenhanced
set output image
set datafile separator "\t"
set key autotitle columnhead outside right
set title data
set grid
plot for [i=2:*] data using 1:i with lines
unset output

set print "-"
print "image_output=" . image
